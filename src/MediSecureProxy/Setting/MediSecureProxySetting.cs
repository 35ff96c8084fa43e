/*
 * Reads the Medisecure proxy settings once, by XML serialization from MediSecureProxySetting.xml
 * in the application's base folder, and hands every caller the same instance through Instance.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace MediSecureProxy.Setting
{
    /// <summary>
    /// The old Medisecure proxy settings, from MediSecureProxySetting.xml in the program's folder.
    /// </summary>
    public class MediSecureProxySetting
    {
        static MediSecureProxySetting _instance;

        /// <summary>
        /// The settings, read once; empty when the file is absent.
        /// </summary>
        public static MediSecureProxySetting Instance
        {
            get
            {
                if (_instance == null)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MediSecureProxySetting.xml");
                    _instance = new MediSecureProxySetting();
                    // Without the file, the properties keep their defaults: null strings, port 0
                    // and Isbackup false.
                    if (File.Exists(path))
                    {
                        using (StreamReader reader = new StreamReader(path))
                        {
                            // If Deserialize throws, _instance still holds the empty object set
                            // just above, so later calls return that object and do not read the
                            // file again.
                            _instance = (MediSecureProxySetting)new XmlSerializer(typeof(MediSecureProxySetting)).Deserialize(reader);
                        }
                    }
                }
                return _instance;
            }
        }

        public string ServerName { get; set; }
        public int ServerPort { get; set; }
        public bool Isbackup { get; set; }
        public string BackupPath { get; set; }
        public string ActivatedSiteNumber { get; set; }
    }
}

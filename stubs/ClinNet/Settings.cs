// Replacement of the host program's assemblies Abaki.Core.Setting and ClinNetSetting: settings
// read from <ClassName>.xml in the program's folder, and the databases on PostgreSQL through
// Npgsql. See README.md.
using System;
using System.IO;
using System.Xml.Serialization;

using Npgsql;

namespace Abaki.Core.Setting
{
    /// <summary>
    /// Reads and writes a settings file in the program's folder.
    /// </summary>
    internal static class SettingFile
    {
        internal static T Load<T>(string fileName) where T : new()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path)) return new T();
            using (StreamReader reader = new StreamReader(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        internal static void Save<T>(T setting, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName)))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, setting);
            }
        }
    }

    /// <summary>
    /// Global settings of the practice, from RecallGlobalSetting.xml.
    /// </summary>
    public class RecallGlobalSetting
    {
        static RecallGlobalSetting _instance;

        public static RecallGlobalSetting Instance
        {
            get { return _instance ?? (_instance = SettingFile.Load<RecallGlobalSetting>("RecallGlobalSetting.xml")); }
        }

        public string MediServerName { get; set; } = string.Empty;
        public string MediPortName { get; set; } = string.Empty;
        public string MediActivatedSiteNumber { get; set; } = string.Empty;
        public bool MediIsbackup { get; set; }
        public string MediBackupPath { get; set; } = string.Empty;
        public int MediBarCodeSize { get; set; }
        public int MediBarCodeX { get; set; }
        public bool HIService_Enable { get; set; }
        public string HIService_HPIO { get; set; } = string.Empty;
        public string HIService_OrgName { get; set; } = string.Empty;
        public bool ClinicUseNPDRMediSecure { get; set; }

        /// <summary>
        /// Writes RecallGlobalSetting.xml.
        /// </summary>
        public void Save()
        {
            SettingFile.Save(this, "RecallGlobalSetting.xml");
        }
    }

    /// <summary>
    /// The databases, from DatabaseSetting.xml.
    /// </summary>
    public class DatabaseSetting
    {
        /// <summary>
        /// The catalogs.
        /// </summary>
        public enum eInitalCatalog
        {
            Demographic,
            Medication,
            MedicationContent
        }

        static DatabaseSetting _instance;

        public static DatabaseSetting Instance
        {
            get { return _instance ?? (_instance = SettingFile.Load<DatabaseSetting>("DatabaseSetting.xml")); }
        }

        public string MNDataSource { get; set; } = string.Empty;

        /// <summary>
        /// "Windows" for integrated security, else the user name and password.
        /// </summary>
        public string MNAuthenticateMode { get; set; } = string.Empty;
        public string MNSqlUsername { get; set; } = string.Empty;
        public string MNSqlPassword { get; set; } = string.Empty;
        public string MNDemographicCatalog { get; set; } = string.Empty;
        public string MNMedicalCatalog { get; set; } = string.Empty;
        public string MNMedicalContentCatalog { get; set; } = string.Empty;

        /// <summary>
        /// The connection string of a catalog.
        /// </summary>
        public string ConnectionString(eInitalCatalog catalog)
        {
            string name = catalog == eInitalCatalog.Demographic ? MNDemographicCatalog
                : catalog == eInitalCatalog.Medication ? MNMedicalCatalog : MNMedicalContentCatalog;
            return ConnectionString(MNDataSource, MNAuthenticateMode, name, MNSqlUsername, MNSqlPassword);
        }

        static string ConnectionString(string dataSource, string authenticateMode, string catalog, string username, string password)
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
            builder.Host = dataSource;
            builder.Database = catalog;
            builder.IntegratedSecurity = authenticateMode == "Windows";
            if (!builder.IntegratedSecurity)
            {
                builder.Username = username;
                builder.Password = password;
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// Whether the catalog opens with these settings.
        /// </summary>
        public static bool CheckConnection(string dataSource, string authenticateMode, string catalog, string username, string password)
        {
            try
            {
                using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString(dataSource, authenticateMode, catalog, username, password)))
                {
                    connection.Open();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the same settings from P2K.xml in the program's folder.
        /// </summary>
        public static void ReadDBInfoFromP2K()
        {
            DatabaseSetting p2k = SettingFile.Load<DatabaseSetting>("P2K.xml");
            DatabaseSetting setting = Instance;
            setting.MNDataSource = p2k.MNDataSource;
            setting.MNAuthenticateMode = p2k.MNAuthenticateMode;
            setting.MNSqlUsername = p2k.MNSqlUsername;
            setting.MNSqlPassword = p2k.MNSqlPassword;
            setting.MNDemographicCatalog = p2k.MNDemographicCatalog;
            setting.MNMedicalCatalog = p2k.MNMedicalCatalog;
            setting.MNMedicalContentCatalog = p2k.MNMedicalContentCatalog;
        }

        /// <summary>
        /// Checks the three catalogs with the settings as they stand and, when all connect and
        /// save is asked, writes DatabaseSetting.xml. The host's database dialog, shown unless
        /// silent, is not part of this replacement.
        /// </summary>
        public static bool ConfigDatabase(bool silent, bool save)
        {
            DatabaseSetting s = Instance;
            bool connected = CheckConnection(s.MNDataSource, s.MNAuthenticateMode, s.MNDemographicCatalog, s.MNSqlUsername, s.MNSqlPassword)
                && CheckConnection(s.MNDataSource, s.MNAuthenticateMode, s.MNMedicalCatalog, s.MNSqlUsername, s.MNSqlPassword)
                && CheckConnection(s.MNDataSource, s.MNAuthenticateMode, s.MNMedicalContentCatalog, s.MNSqlUsername, s.MNSqlPassword);
            if (connected && save)
            {
                SettingFile.Save(s, "DatabaseSetting.xml");
            }
            return connected;
        }
    }
}

namespace ClinNetSetting
{
    /// <summary>
    /// Settings of the clinic, from ClinNetGlobalSetting.xml.
    /// </summary>
    public class ClinNetGlobalSetting
    {
        static ClinNetGlobalSetting _instance;

        public static ClinNetGlobalSetting Instance
        {
            get { return _instance ?? (_instance = Abaki.Core.Setting.SettingFile.Load<ClinNetGlobalSetting>("ClinNetGlobalSetting.xml")); }
        }

        public string MedClaimsCustomerID { get; set; } = string.Empty;
        public string Hl7ClinicName { get; set; } = string.Empty;
        public string ClinicRoleCode { get; set; } = string.Empty;
        public string ClinicRoleDescription { get; set; } = string.Empty;
    }
}

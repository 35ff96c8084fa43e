/*
 * Tests that Helper.InitDatabaseConnection builds connection strings for the demographic, medical
 * and content catalogs from DatabaseSetting and hands them to each connection holder. They also
 * check that a failing catalog leaves the core string null, and that blank catalog names are read
 * back from P2K.xml and then saved to DatabaseSetting.xml. A last test checks that
 * ConvertMedisecureDataConfig copies old proxy settings only when the server name is empty. xUnit
 * builds a new instance per test, so the constructor resets the shared settings singleton before
 * each one.
 */
using System.IO;

using Abaki.Core.Setting;
using MediSecureProxy.Setting;
using Xunit;

namespace MediSecureProxy.Tests
{
    /// <summary>
    /// Against the PostgreSQL role and catalogs that .ci/run makes.
    /// </summary>
    public class DatabaseTests
    {
        public DatabaseTests()
        {
            DatabaseSetting setting = DatabaseSetting.Instance;
            setting.MNDataSource = "localhost";
            setting.MNSqlUsername = "medisecure";
            setting.MNSqlPassword = "medisecure";
            setting.MNDemographicCatalog = "mn_demographic";
            setting.MNMedicalCatalog = "mn_medical";
            setting.MNMedicalContentCatalog = "mn_content";
            // Clearing the cached strings keeps a string left by an earlier test from meeting the
            // asserts, most of all the null check after a failed init.
            Abaki.Core.Dal.EFCoreConnectionHelper.Instance.ProviderConnectionString = null;
            ClinNet.Content.DAL.EFContentConnectionHelper.Instance.ProviderConnectionString = null;
        }

        [Fact]
        public void ConnectionsGetTheirCatalogs()
        {
            Assert.True(Helper.InitDatabaseConnection());
            Assert.Contains("Database=mn_demographic", Abaki.Core.Dal.EFCoreConnectionHelper.Instance.ProviderConnectionString);
            // The shared SQL connection object must hold exactly the core string, not a copy built
            // on its own.
            Assert.Equal(Abaki.Core.Dal.EFCoreConnectionHelper.Instance.ProviderConnectionString, Abaki.Common.Utility.SqlConnectionObject.ConnectionString);
            Assert.Contains("Database=mn_demographic", Abaki.Security.Data.DAL.ContextManager.ConnectionString);
            Assert.Contains("Database=mn_medical", ClinNet.DAL.EFClincalConnectionHelper.Instance.ProviderConnectionString);
            Assert.Contains("Database=mn_content", ClinNet.Content.DAL.EFContentConnectionHelper.Instance.ProviderConnectionString);
        }

        [Fact]
        public void MissingCatalogHandsNothingOn()
        {
            // Only the content catalog is pointed at a name the setup does not make. The
            // demographic and medical names stay valid, yet nothing may be handed on.
            DatabaseSetting.Instance.MNMedicalContentCatalog = "mn_missing";
            Assert.False(Helper.InitDatabaseConnection());
            Assert.Null(Abaki.Core.Dal.EFCoreConnectionHelper.Instance.ProviderConnectionString);
        }

        [Fact]
        public void UnconfiguredSettingsAreReadFromP2KAndSaved()
        {
            // P2K.xml gets a serialized copy of the complete settings, so it can supply mn_medical
            // once the catalogs are blanked.
            using (FileStream file = File.Create("P2K.xml"))
            {
                new System.Xml.Serialization.XmlSerializer(typeof(DatabaseSetting)).Serialize(file, DatabaseSetting.Instance);
            }
            DatabaseSetting.Instance.MNDemographicCatalog = "";
            DatabaseSetting.Instance.MNMedicalCatalog = "";
            // Deleting the file first means the later exists check proves that the init wrote it.
            File.Delete("DatabaseSetting.xml");

            Assert.True(Helper.InitDatabaseConnection());
            Assert.Equal("mn_medical", DatabaseSetting.Instance.MNMedicalCatalog);
            Assert.True(File.Exists("DatabaseSetting.xml"));
        }

        [Fact]
        public void OldProxySettingsMoveOnlyIntoAnEmptyServer()
        {
            File.WriteAllText("MediSecureProxySetting.xml", "<MediSecureProxySetting><ServerName>old.example</ServerName><ServerPort>4100</ServerPort>"
                + "<Isbackup>true</Isbackup><BackupPath>/backup</BackupPath><ActivatedSiteNumber>S9</ActivatedSiteNumber></MediSecureProxySetting>");
            RecallGlobalSetting gs = RecallGlobalSetting.Instance;
            gs.MediServerName = "";
            // The saved file's size of 7 shows the conversion replaces this 3.
            gs.MediBarCodeSize = 3;
            Helper.ConvertMedisecureDataConfig();

            using (FileStream file = File.OpenRead("RecallGlobalSetting.xml"))
            {
                RecallGlobalSetting saved = (RecallGlobalSetting)new System.Xml.Serialization.XmlSerializer(typeof(RecallGlobalSetting)).Deserialize(file);
                // The port comes back as the string "4100" and the backup flag as a bool.
                Assert.Equal(new object[] { "old.example", "4100", true, "/backup", "S9", 7, 830 },
                    new object[] { saved.MediServerName, saved.MediPortName, saved.MediIsbackup, saved.MediBackupPath, saved.MediActivatedSiteNumber, saved.MediBarCodeSize, saved.MediBarCodeX });
            }

            // A non-empty server name means the second conversion must leave both the server name
            // and barcode size untouched.
            gs.MediServerName = "current.example";
            gs.MediBarCodeSize = 9;
            Helper.ConvertMedisecureDataConfig();
            Assert.Equal("current.example", gs.MediServerName);
            Assert.Equal(9, gs.MediBarCodeSize);
        }
    }
}

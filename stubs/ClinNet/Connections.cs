// Replacement of the host program's assemblies Abaki.Common.Utility, Abaki.Security.Data.DAL,
// ClinNet.DAL and ClinNet.Content.DAL: the connections the library hands on, and the clinical
// data it reads. See README.md.
using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Globalization;

namespace Abaki.Common.Utility
{
    /// <summary>
    /// Connection of plain SQL.
    /// </summary>
    public static class SqlConnectionObject
    {
        public static string ConnectionString { get; set; }
    }
}

namespace Abaki.Security.Data.DAL
{
    /// <summary>
    /// Connection of the security data.
    /// </summary>
    public class EFSecurityConnectionHelper
    {
        public static EFSecurityConnectionHelper Instance { get; } = new EFSecurityConnectionHelper();

        public string ProviderConnectionString { get; set; }

        /// <summary>
        /// The entity connection string built on ProviderConnectionString.
        /// </summary>
        public string SecurityConnectionString
        {
            get
            {
                EntityConnectionStringBuilder builder = new EntityConnectionStringBuilder();
                builder.Metadata = "res://*/";
                builder.Provider = "Npgsql";
                builder.ProviderConnectionString = ProviderConnectionString;
                return builder.ConnectionString;
            }
        }
    }

    /// <summary>
    /// Gives the security context its connection.
    /// </summary>
    public static class ContextManager
    {
        public static string ConnectionString { get; set; }
    }
}

namespace ClinNet.DAL
{
    /// <summary>
    /// One drug of a script.
    /// </summary>
    public class Prescription
    {
        public string SCRIPT_NO { get; set; }
        public string DRUG_NAME { get; set; }
    }

    /// <summary>
    /// A patient's measure, such as height or weight.
    /// </summary>
    public class Measure
    {
        public Guid PatientGUID { get; set; }
        public Guid? DeletedGUID { get; set; }
        public string TYPE { get; set; }
        public string MEASUREMENT { get; set; }
        public DateTime MEASUREMENT_DATETIME { get; set; }

        /// <summary>
        /// MEASUREMENT as a number.
        /// </summary>
        public double ConvertToDouble()
        {
            return double.Parse(MEASUREMENT, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The clinical data.
    /// </summary>
    public class ClinicalModel : ObjectContext
    {
        public ClinicalModel() : base(EFClincalConnectionHelper.Instance.ProviderConnectionString)
        {
        }

        public ObjectSet<Measure> MeasureSet
        {
            get { return CreateObjectSet<Measure>(); }
        }
    }

    /// <summary>
    /// Connection of the clinical data.
    /// </summary>
    public class EFClincalConnectionHelper
    {
        public static EFClincalConnectionHelper Instance { get; } = new EFClincalConnectionHelper();

        public string ProviderConnectionString { get; set; }
    }
}

namespace ClinNet.Content.DAL
{
    /// <summary>
    /// Connection of the content data.
    /// </summary>
    public class EFContentConnectionHelper
    {
        public static EFContentConnectionHelper Instance { get; } = new EFContentConnectionHelper();

        public string ProviderConnectionString { get; set; }
    }
}

// Replacement of the host program's assembly Abaki.Core.Dal: the current user, doctor, provider
// and patient that the host sets, and what the library reads of them. See README.md.
using System;
using System.Collections.Generic;

namespace Abaki.Core.Dal
{
    /// <summary>
    /// What the host program is working with now; the host sets each.
    /// </summary>
    public static class GlobalInfo
    {
        public static UserInfo UserInfo { get; set; }
        public static Doctor CurrentDoctor { get; set; }
        public static Provider CurrentProvider { get; set; }
        public static Patient CurrentPatient { get; set; }
    }

    /// <summary>
    /// The logged-in user.
    /// </summary>
    public class UserInfo
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The current provider.
    /// </summary>
    public class Provider
    {
    }

    /// <summary>
    /// An address; StreetAddress and Address1 are one street line.
    /// </summary>
    public class Address
    {
        public string Address1 { get; set; }
        public string StreetAddress { get { return Address1; } set { Address1 = value; } }
        public string Suburb { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
    }

    /// <summary>
    /// A practice location.
    /// </summary>
    public class Location
    {
        public Address BusinessAddress { get; set; }
    }

    /// <summary>
    /// Healthcare identifier.
    /// </summary>
    public class HealthIdentifier
    {
        public string IHINumber { get; set; }
    }

    /// <summary>
    /// A patient's card: Medicare, pension, veteran or safety net.
    /// </summary>
    public class Card
    {
        public string Code { get; set; }
        public string Colour { get; set; }
        public int? Order { get; set; }
        public DateTime? Expire { get; set; }
    }

    /// <summary>
    /// A doctor.
    /// </summary>
    public class Doctor
    {
        public HealthIdentifier HI { get; set; }
        public string PrescriberNum { get; set; }
        public int? GroupId { get; set; }
        public string Specialist { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string SurName { get; set; }
        public string Qualifications { get; set; }
        public string WorkPhone { get; set; }
        public string HomePhone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public bool MASameAddress { get; set; }
        public Address ResidentAddress { get; set; }
        public Address MailingAddress { get; set; }
    }

    /// <summary>
    /// A patient; the HI and the cards are created with it.
    /// </summary>
    public class Patient
    {
        public Guid ContactGUID { get; set; }
        public HealthIdentifier HI { get; set; } = new HealthIdentifier();
        public Card MedicareCard { get; set; } = new Card();
        public Card PensionCard { get; set; } = new Card();
        public Card VeteranCard { get; set; } = new Card();
        public Card SafetyNetCard { get; set; } = new Card();
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string SurName { get; set; }
        public string Gender { get; set; }
        public DateTime? Dob { get; set; }
        public string HomePhone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public Address ResidentAddress { get; set; }
    }

    /// <summary>
    /// A doctor group.
    /// </summary>
    public class DoctorGroup
    {
        /// <summary>
        /// The groups, filled by the host program.
        /// </summary>
        public static List<DoctorGroup> DoctorGroupList { get; set; } = new List<DoctorGroup>();

        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Common look-ups.
    /// </summary>
    public class CoreCommon
    {
        public static CoreCommon Instance { get; } = new CoreCommon();

        /// <summary>
        /// The Australian state of a postcode, from the postcode ranges; empty when none holds it.
        /// The suburb is not needed for that.
        /// </summary>
        public string GetState(string postcode, string suburb)
        {
            int code;
            if (!int.TryParse(postcode.Trim(), out code)) return string.Empty;
            if ((code >= 200 && code <= 299) || (code >= 2600 && code <= 2618) || (code >= 2900 && code <= 2920)) return "ACT";
            if (code >= 800 && code <= 999) return "NT";
            if (code >= 1000 && code <= 2999) return "NSW";
            if ((code >= 3000 && code <= 3999) || (code >= 8000 && code <= 8999)) return "VIC";
            if ((code >= 4000 && code <= 4999) || code >= 9000 && code <= 9999) return "QLD";
            if (code >= 5000 && code <= 5999) return "SA";
            if (code >= 6000 && code <= 6999) return "WA";
            if (code >= 7000 && code <= 7999) return "TAS";
            return string.Empty;
        }
    }

    /// <summary>
    /// Connection of the core data.
    /// </summary>
    public class EFCoreConnectionHelper
    {
        public static EFCoreConnectionHelper Instance { get; } = new EFCoreConnectionHelper();

        public string ProviderConnectionString { get; set; }
    }
}

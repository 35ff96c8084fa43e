// Replacement of the prescription exchange's SDK (namespace MediSecureSDK): the payloads and the
// parts of a prescription that the library fills. Each part creates the parts it holds.
// Written from the library's callers; see README.md.
using System;
using System.Collections.Generic;

namespace MediSecureSDK
{
    /// <summary>
    /// Payload of message 101 (and of the test message 1000).
    /// </summary>
    public class Message101RequestPayload : IPayload
    {
        public Prescription Prescription { get; set; }
    }

    /// <summary>
    /// Payload of message 102.
    /// </summary>
    public class Message102RequestPayload : IPayload
    {
        public CancelPrescription CancelPrescription { get; set; } = new CancelPrescription();
    }

    /// <summary>
    /// Response payload of message 101 and 1000: the barcode the exchange holds.
    /// </summary>
    public class Message101ResponsePayload : IPayload
    {
        public string Barcode { get; set; }
    }

    /// <summary>
    /// Response payload of message 102: the barcode the exchange cancelled.
    /// </summary>
    public class Message102ResponsePayload : IPayload
    {
        public string Barcode { get; set; }
    }

    /// <summary>
    /// An e-prescription.
    /// </summary>
    public class Prescription
    {
        public string Barcode { get; set; }
        public bool Substitution { get; set; }
        public Prescriber Prescriber { get; set; }
        public PrescriberOrganisation PrescriberOrganisation { get; set; }
        public SubjectOfCare SubjectOfCare { get; set; }
        public List<PrescribedItem> Items { get; set; } = new List<PrescribedItem>();
    }

    /// <summary>
    /// One drug of an e-prescription.
    /// </summary>
    public class PrescribedItem
    {
        public string DrugName { get; set; }
    }

    /// <summary>
    /// The e-prescription to cancel.
    /// </summary>
    public class CancelPrescription
    {
        public string Barcode { get; set; }
        public Prescriber Prescriber { get; set; }
        public PrescriberOrganisation PrescriberOrganisation { get; set; }
        public SubjectOfCare SubjectOfCare { get; set; }
    }

    /// <summary>
    /// The prescribing doctor.
    /// </summary>
    public class Prescriber
    {
        public string HPII { get; set; }
        public string PrescriberNumber { get; set; }
        public CodedText Occupation { get; set; } = new CodedText();
        public PersonName Name { get; set; } = new PersonName();
        public ContactDetails ContactDetails { get; set; } = new ContactDetails();
    }

    /// <summary>
    /// The practice.
    /// </summary>
    public class PrescriberOrganisation
    {
        public string HICLocationID { get; set; }
        public string HPIO { get; set; }
        public string Name { get; set; }
        public CodedText Role { get; set; } = new CodedText();
        public Address BusinessAddress { get; set; } = new Address();
        public Address PostalAddress { get; set; } = new Address();
    }

    /// <summary>
    /// The patient.
    /// </summary>
    public class SubjectOfCare
    {
        public string IHI { get; set; }
        public string LocalSystemID { get; set; }
        public Entitlements Entitlements { get; set; } = new Entitlements();
        public PersonName Name { get; set; } = new PersonName();
        public CodedText Gender { get; set; } = new CodedText();
        public DateTime DateOfBirth { get; set; }
        public ContactDetails ContactDetails { get; set; } = new ContactDetails();
        public Address ResidentialAddress { get; set; } = new Address();
    }

    /// <summary>
    /// The patient's cards.
    /// </summary>
    public class Entitlements
    {
        public string MedicareNumber { get; set; }
        public string MedicareNumberExpiry { get; set; }
        public string PensionerConcession { get; set; }
        public string PensionerConcessionExpiry { get; set; }
        public string HealthcareConcession { get; set; }
        public string HealthcareConcessionExpiry { get; set; }
        public string CommonwealthSeniors { get; set; }
        public string CommonwealthSeniorsExpiry { get; set; }
        public string DVAGold { get; set; }
        public string DVAOrange { get; set; }
        public string DVAWhite { get; set; }
        public string SafetyNetEntitlement { get; set; }
        public string SafetyNetConcession { get; set; }
    }

    /// <summary>
    /// A code and its text.
    /// </summary>
    public class CodedText
    {
        public string Code { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A person's name.
    /// </summary>
    public class PersonName
    {
        public string FamilyName { get; set; }
        public GivenNames GivenNames { get; set; } = new GivenNames();
        public PersonTitle PersonTitle { get; set; } = new PersonTitle();
        public string Qualifications { get; set; }
    }

    /// <summary>
    /// Given names.
    /// </summary>
    public class GivenNames
    {
        public List<string> Name { get; set; } = new List<string>();
    }

    /// <summary>
    /// Titles.
    /// </summary>
    public class PersonTitle
    {
        public List<string> Titles { get; set; } = new List<string>();
    }

    /// <summary>
    /// Phones and emails.
    /// </summary>
    public class ContactDetails
    {
        public string WorkPhone { get; set; }
        public string WorkEmail { get; set; }
        public string WorkMobile { get; set; }
        public string HomePhone { get; set; }
        public string HomeMobile { get; set; }
        public string HomeEmail { get; set; }
    }

    /// <summary>
    /// A postal address.
    /// </summary>
    public class Address
    {
        public string Line1 { get; set; }
        public string Suburb { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
    }
}

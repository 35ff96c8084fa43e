/*
 * Tests Helper's prescription building, its configured check, address and practice validation,
 * doctor group lookup and barcode format. The constructor calls Host.Set(1) so that every test
 * starts from the same user, doctor, patient, customer ID "ABC12" and server settings. No exchange
 * is started for these tests, and port 1 is only a setting value.
 */
using System.Collections.Generic;
using System.Linq;

using Abaki.Core.Dal;
using Abaki.Core.Setting;
using Xunit;

namespace MediSecureProxy.Tests
{
    public class HelperTests
    {
        public HelperTests()
        {
            Host.Set(1);
        }

        [Fact]
        public void PrescriptionIsBuiltFromDoctorPracticeAndPatient()
        {
            GlobalInfo.CurrentDoctor.MailingAddress = new Address { Address1 = "2 Main Rd", Suburb = "Fitzroy", State = "NSW", Postcode = "3065" };
            GlobalInfo.CurrentPatient.MedicareCard.Code = "2123456789";
            GlobalInfo.CurrentPatient.Gender = "F";
            // Both rows share SCRIPT_NO 55 and must become one prescription with two items. The
            // true argument comes out as Substitution.
            MediSecureSDK.Prescription prescription = new Helper().GetPrescription(new List<ClinNet.DAL.Prescription>
            {
                new ClinNet.DAL.Prescription { SCRIPT_NO = "55", DRUG_NAME = "Amoxicillin" },
                new ClinNet.DAL.Prescription { SCRIPT_NO = "55", DRUG_NAME = "Paracetamol" }
            }, true);

            // The customer ID "ABC12" is followed by the script number padded with zeros to eight
            // characters: "55" becomes "00000055".
            Assert.Equal("ABC1200000055", prescription.Barcode);
            Assert.True(prescription.Substitution);
            Assert.Equal(new[] { "Amoxicillin", "Paracetamol" }, prescription.Items.Select(item => item.DrugName));
            // Prescriber number 12345 is padded with zeros to seven characters.
            Assert.Equal("0012345", prescription.Prescriber.PrescriberNumber);
            Assert.Equal("2 Main Rd", prescription.PrescriberOrganisation.PostalAddress.Line1);
            // The state is VIC, not the mailing address's NSW, although Line1 does come from that
            // address.
            Assert.Equal("VIC", prescription.PrescriberOrganisation.PostalAddress.State);
            // A "1" is appended to the ten-digit card code.
            Assert.Equal("21234567891", prescription.SubjectOfCare.Entitlements.MedicareNumber);
            Assert.Equal("Female", prescription.SubjectOfCare.Gender.Text);
            // Line1 comes from the patient's StreetAddress set by Host.FullAddress.
            Assert.Equal("1 High St", prescription.SubjectOfCare.ResidentialAddress.Line1);
        }

        [Fact]
        public void ConfiguredNeedsServerAndPort()
        {
            Assert.True(Helper.IsConfiged());
            RecallGlobalSetting.Instance.MediPortName = "";
            // With the server still set, a blank port alone is enough to fail.
            Assert.False(Helper.IsConfiged());
        }

        [Fact]
        public void PatientAddressWithABlankFieldIsWarnedAbout()
        {
            // A complete address passes and opens no message box, so the captured text is null.
            Assert.Null(Host.Warning(() => Helper.ValidationAddress(Host.FullAddress()), out bool valid));
            Assert.True(valid);

            Address address = Host.FullAddress();
            // A suburb of only spaces counts as blank.
            address.Suburb = "  ";
            Assert.Equal("Can not send script to Medisecure. Please enter patient's address.", Host.Warning(() => Helper.ValidationAddress(address), out valid));
            Assert.False(valid);
        }

        [Fact]
        public void PracticeWarningNamesTheMissingFields()
        {
            // An empty Location fails without opening any message box.
            Assert.Null(Host.Warning(() => Helper.ValidateOrganisation(new Location()), out bool valid));
            Assert.False(valid);

            Location location = new Location { BusinessAddress = Host.FullAddress() };
            Assert.Null(Host.Warning(() => Helper.ValidateOrganisation(location), out valid));
            Assert.True(valid);

            // Null and empty both count as missing, and the warning names them in the order
            // Suburb, Postcode.
            location.BusinessAddress.Suburb = null;
            location.BusinessAddress.Postcode = "";
            Assert.Equal("Can not send script to Medisecure. Please ensure you have configured Business Address for doctor(Suburb, Postcode).",
                Host.Warning(() => Helper.ValidateOrganisation(location), out valid));
            Assert.False(valid);
        }

        [Fact]
        public void DoctorGroupNameByIdOrEmpty()
        {
            // DoctorGroupList is static and shared between tests. An unknown id gives an empty
            // string, not null.
            DoctorGroup.DoctorGroupList.Add(new DoctorGroup { Id = 7, Name = "Cardiology" });
            Assert.Equal("Cardiology", new Helper().GetDoctorGroupById(7));
            Assert.Equal(string.Empty, new Helper().GetDoctorGroupById(8));
        }

        [Fact]
        public void BarCodeIsCustomerIdAndEightCharacters()
        {
            // Short numbers are padded to eight digits. A longer one keeps only its last eight:
            // "1234567890" gives "34567890".
            Assert.Equal("ABC1200000123", Helper.GetBarCode("123"));
            Assert.Equal("ABC1234567890", Helper.GetBarCode("1234567890"));
        }
    }
}

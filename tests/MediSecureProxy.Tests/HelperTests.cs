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
        public void ConfiguredNeedsServerAndPort()
        {
            Assert.True(Helper.IsConfiged());
            RecallGlobalSetting.Instance.MediPortName = "";
            Assert.False(Helper.IsConfiged());
        }

        [Fact]
        public void PatientAddressWithABlankFieldIsWarnedAbout()
        {
            Assert.Null(Host.Warning(() => Helper.ValidationAddress(Host.FullAddress()), out bool valid));
            Assert.True(valid);

            Address address = Host.FullAddress();
            address.Suburb = "  ";
            Assert.Equal("Can not send script to Medisecure. Please enter patient's address.", Host.Warning(() => Helper.ValidationAddress(address), out valid));
            Assert.False(valid);
        }

        [Fact]
        public void PracticeWarningNamesTheMissingFields()
        {
            Assert.Null(Host.Warning(() => Helper.ValidateOrganisation(new Location()), out bool valid));
            Assert.False(valid);

            Location location = new Location { BusinessAddress = Host.FullAddress() };
            Assert.Null(Host.Warning(() => Helper.ValidateOrganisation(location), out valid));
            Assert.True(valid);

            location.BusinessAddress.Suburb = null;
            location.BusinessAddress.Postcode = "";
            Assert.Equal("Can not send script to Medisecure. Please ensure you have configured Business Address for doctor(Suburb, Postcode).",
                Host.Warning(() => Helper.ValidateOrganisation(location), out valid));
            Assert.False(valid);
        }

        [Fact]
        public void DoctorGroupNameByIdOrEmpty()
        {
            DoctorGroup.DoctorGroupList.Add(new DoctorGroup { Id = 7, Name = "Cardiology" });
            Assert.Equal("Cardiology", new Helper().GetDoctorGroupById(7));
            Assert.Equal(string.Empty, new Helper().GetDoctorGroupById(8));
        }

        [Fact]
        public void BarCodeIsCustomerIdAndEightCharacters()
        {
            Assert.Equal("ABC1200000123", Helper.GetBarCode("123"));
            Assert.Equal("ABC1234567890", Helper.GetBarCode("1234567890"));
        }
    }
}

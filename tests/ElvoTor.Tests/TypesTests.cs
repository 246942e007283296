using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.General;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Conversions;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class TypesTests
    {
        public TypesTests()
        {
            new AppController().RegisterManagers();
        }

        [Fact]
        public void DeviceErrorRaisesTheExceptionItsFieldNames()
        {
            CLIQAPIError.OK.ThrowException();
            CLIQAPIError.NoChange.ThrowException();

            Assert.Throws<CLIQAPIACKCKeyOutOfMemoryException>(() => CLIQAPIError.ACKError_CKeyOutOfMemory.ThrowException());
            Assert.Throws<CLIQAPIACKCKeyOutOfMemoryException>(() => CLIQAPIError.ACKError_OutOfMemory.ThrowException());
            Assert.Throws<CLIQAPIACKInvalidIndexException>(() => CLIQAPIError.ACKError_InvalidIndex.ThrowException());

            var unknown = Assert.Throws<CLIQAPIUnknownErrorException>(() => CLIQAPIError.ReceivedChecksumError.ThrowException());
            Assert.Equal((int)CLIQAPIError.ReceivedChecksumError, unknown.ErrorCode);
        }

        [Fact]
        public void FirmwareUpgradeActiveFirmwareIsNamedInTheUserLanguage()
        {
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            var conversions = new FirmwareUpgradeConversions();

            Assert.Equal(languageManager["the Downloader"], conversions.CylinderFirmwareUpgradeActiveFirmwareToString(CylinderFirmwareUpgradeActiveFirmware.Downloader));
            Assert.Equal(languageManager["the Firmware"], conversions.CylinderFirmwareUpgradeActiveFirmwareToString(CylinderFirmwareUpgradeActiveFirmware.Firmware));
            Assert.Equal("", conversions.CylinderFirmwareUpgradeActiveFirmwareToString(CylinderFirmwareUpgradeActiveFirmware.None));
        }
    }
}

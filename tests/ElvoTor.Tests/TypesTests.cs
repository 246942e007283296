using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.General;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Conversions;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System.Linq;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class TypesTests
    {
        public TypesTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterServices();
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

        [Fact]
        public void ListColumnsBindToTheRowPropertiesTheyName()
        {
            IColumnsService columnsService = ServiceLocator.Current.GetService<IColumnsService>();
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            columnsService.Initialize();

            ColumnsDataModel keyColumns = columnsService.GetDefaultColumnsByCollection(ColumnsSection.KeyList);

            Assert.Equal(ColumnsSection.KeyList, keyColumns.Collection);
            Assert.All(keyColumns.Fields, column => Assert.StartsWith("KeyList_", column.Field.ToString()));
            ColumnsInformation holder = keyColumns.Fields.Single(column => column.Field == Columns.KeyList_KeyHolderFirstName);
            Assert.Equal("KeyHolderFirstName", holder.BindingPath);
            Assert.Equal(languageManager["KeyList_KeyHolderFirstName"], holder.Name);
            Assert.Equal(keyColumns.Fields[0], keyColumns.GetFieldInfo(1));

            ColumnsInformation copy = columnsService.GetFieldInformation(ColumnsSection.KeyList, Columns.KeyList_KeyHolderFirstName);
            Assert.NotSame(holder, copy);
            Assert.Equal(holder, copy);
            Assert.Null(columnsService.GetFieldInformation(ColumnsSection.KeyList, Columns.CylinderList_Name));
        }
    }
}

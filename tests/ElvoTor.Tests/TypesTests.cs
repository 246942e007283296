/*
 * Covers small type helpers that need the registered managers and services. These are: mapping
 * device error codes to exceptions, naming firmware kinds in the user's language, default list
 * columns, device-data encryption and the default hand-in date. The constructor registers managers
 * and services again for every test. The hand-in test also adds the demo managers and transceivers
 * so the configuration it writes can be stored and read back. Sharing the ServiceLocator
 * collection keeps it from running at the same time as other classes that replace the global
 * locator.
 */
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.General;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using System.Linq;
using System;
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
            // Success codes return without throwing. Two different out-of-memory codes map to the
            // same exception type. A code with no dedicated exception raises the unknown-error
            // exception, which carries the numeric code.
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
            // None has no text and yields an empty string, not a lookup in the language manager.
            Assert.Equal("", conversions.CylinderFirmwareUpgradeActiveFirmwareToString(CylinderFirmwareUpgradeActiveFirmware.None));
        }

        [Fact]
        public void ListColumnsBindToTheRowPropertiesTheyName()
        {
            IColumnsService columnsService = ServiceLocator.Current.GetService<IColumnsService>();
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            // Initialize is called before asking for the default columns.
            columnsService.Initialize();

            ColumnsDataModel keyColumns = columnsService.GetDefaultColumnsByCollection(ColumnsSection.KeyList);

            Assert.Equal(ColumnsSection.KeyList, keyColumns.Collection);
            // Every default key-list column is a KeyList_ enum member. Its binding path is the
            // member name without that prefix, and its header is the language entry for the full
            // member name.
            Assert.All(keyColumns.Fields, column => Assert.StartsWith("KeyList_", column.Field.ToString()));
            ColumnsInformation holder = keyColumns.Fields.Single(column => column.Field == Columns.KeyList_KeyHolderFirstName);
            Assert.Equal("KeyHolderFirstName", holder.BindingPath);
            Assert.Equal(languageManager["KeyList_KeyHolderFirstName"], holder.Name);
            // GetFieldInfo counts from one: index 1 gives Fields[0].
            Assert.Equal(keyColumns.Fields[0], keyColumns.GetFieldInfo(1));

            ColumnsInformation copy = columnsService.GetFieldInformation(ColumnsSection.KeyList, Columns.KeyList_KeyHolderFirstName);
            // GetFieldInformation returns an equal copy, not the stored instance, so editing the
            // result leaves the defaults untouched. Asking for a column from another section gives
            // null.
            Assert.NotSame(holder, copy);
            Assert.Equal(holder, copy);
            Assert.Null(columnsService.GetFieldInformation(ColumnsSection.KeyList, Columns.CylinderList_Name));
        }

        [Fact]
        public void DeviceDataIsEncryptedWithTheChosenCipher()
        {
            byte[] key = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
            byte[] clear = { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF };
            byte[] expected = { 0x69, 0xC4, 0xE0, 0xD8, 0x6A, 0x7B, 0x04, 0x30, 0xD8, 0xCD, 0xB7, 0x80, 0x70, 0xB4, 0xC5, 0x5A };

            // In ECB mode, one 16-byte block must encrypt to the fixed expected block and decrypt
            // back to the clear text.
            using (var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, key))
            {
                byte[] encrypted = encrypter.Encrypt(clear);

                Assert.Equal(expected, encrypted);
                Assert.Equal(clear, encrypter.Decrypt(encrypted));
            }

            // CBC with a zero IV: the first block matches the ECB result, because XOR with zeros
            // changes nothing. The second, identical clear block is chained to the first
            // ciphertext and so must encrypt differently.
            using (var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key, new byte[16]))
            {
                byte[] twoBlocks = new ArrayUtils().AppendArrayToArray(clear, clear);
                byte[] encrypted = encrypter.Encrypt(twoBlocks);

                Assert.Equal(expected, new ArrayUtils().Slice(encrypted, 0, 16));
                Assert.NotEqual(expected, new ArrayUtils().Slice(encrypted, 16, 16));
            }
        }

        [Fact]
        public void DefaultHandInDateFollowsTheConfiguredDays()
        {
            // Demo managers and transceivers are added so UpdateConfiguration has a store for the
            // hand-in days that the date helper then follows.
            AppController appController = new AppController();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            DateTime handOut = new DateTime(2024, 1, 31, 10, 0, 0);

            Configuration configuration = new Configuration();
            configuration.DateTimeSettings.HandInDefaultDays = 0;
            configurationService.UpdateConfiguration(configuration);
            // Zero days means there is no default hand-in date, which is reported as
            // DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, new HandInDateTimeUtils().GetDefaultHandInDateTime(handOut));

            configuration.DateTimeSettings.HandInDefaultDays = 30;
            configurationService.UpdateConfiguration(configuration);
            // Adding 30 days to the last day of January in a leap year crosses a 29-day February,
            // lands on the first of March, and keeps the 10:00 time of day.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), new HandInDateTimeUtils().GetDefaultHandInDateTime(handOut));
        }
    }
}

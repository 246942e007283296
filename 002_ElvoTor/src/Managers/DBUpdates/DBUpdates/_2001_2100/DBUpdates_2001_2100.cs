/*
 * Applies a run of numbered database migrations, each a class derived from DBUpdateBase whose
 * attribute gives its update number and a description, and whose Execute sends T-SQL through the
 * IDatabaseConnection it receives. Most updates come in pairs: one adds columns to a table, and a
 * later one redefines the stored procedures that insert, update or read those columns. Because of
 * this, a column update must run before the procedure update that names it. Some updates copy the
 * expiration date of the first .pfx file in the remote certificates location into controllers or
 * remotePDs rows. Others return without work when IDatabaseManager reports that a given earlier
 * update is already applied. The data migrations read their rows into memory and close each reader
 * before they write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.Settings;
using System.IO;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Adds the KCommonUpdateKey column to aesSystems as a nullable int with no default, so every
    /// existing system row gets null there. The procedure updates that follow (2065 to 2067) name
    /// this column, so they only compile after this one has run.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2064, Description: "Add field KCommonUpdateKey to the AES_Systems table")]
    public class DBUpdate_2064 : DBUpdateBase
    {
        public DBUpdate_2064()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // A plain alter table has no existence check, so running this batch against a table
            // that already has the column fails with a duplicate column error.
            connection.CreateQuery(@"alter table aesSystems
add KCommonUpdateKey int null;").Execute();
        }
    }

    /// <summary>
    /// Replaces the CreateSystem procedure so that new systems are inserted with a KCommonUpdateKey
    /// value.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2065, Description: "Modify procedure [aesSystems].[CreateSystem] to handle new KCommonUpdateKey field")]
    public class DBUpdate_2065 : DBUpdateBase
    {
        public DBUpdate_2065()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Create or alter works whether or not the procedure exists and replaces its whole
            // definition, so this parameter list is the complete one. None of the thirteen
            // parameters declares a default value; the trailing null is only nullability, so every
            // caller must now pass KCommonUpdateKey as well. The insert column list and the values
            // list follow the same order, and the new column and parameter come last in both.
            connection.CreateQuery(@"create or alter procedure [aesSystems].[CreateSystem]
(
	@SystemCode int null,
	@SystemToCKey int null,
	@CKeyL0ToCKey int null,
	@SystemName nvarchar(250) null,
	@Description nvarchar(250) null,
	@KeyGroupL0Code int null,
	@OperatorGroupL0Code int null,	
	@DeploymentGroupCode int null ,
	@KeyGroupL2Code int null,
	@OperatorGroupL2Code int null,
	@AESType int null,
	@Enabled bit null,
	@KCommonUpdateKey int null
)
as

insert into [aesSystems] (SystemCode, SystemToCKey, CKeyL0ToCKey, SystemName, Description, KeyGroupL0Code, OperatorGroupL0Code, DeploymentGroupCode, KeyGroupL2Code, OperatorGroupL2Code, AESType, Enabled, KCommonUpdateKey) values 
	(@SystemCode, @SystemToCKey, @CKeyL0ToCKey, @SystemName, @Description, @KeyGroupL0Code, @OperatorGroupL0Code, @DeploymentGroupCode, @KeyGroupL2Code, @OperatorGroupL2Code, @AESType, @Enabled, @KCommonUpdateKey);").Execute();
        }
    }

    /// <summary>
    /// Defines UpdateSystem, which rewrites five columns of the aesSystems row whose SystemCode
    /// matches. SystemToCKey, CKeyL0ToCKey, the group codes and DeploymentGroupCode are not
    /// parameters, so they keep their stored values.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2066, Description: "Create Stored Procedure [aesSystems].[UpdateSystem]")]
    public class DBUpdate_2066 : DBUpdateBase
    {
        public DBUpdate_2066()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Every listed column is overwritten, so passing null for a parameter clears that
            // column rather than leaving it unchanged. If no row has the given SystemCode, the
            // update affects zero rows and raises no error.
            connection.CreateQuery(@"create or alter procedure [aesSystems].[UpdateSystem]
(
	@SystemCode int null,
	@SystemName nvarchar(250) null,
	@Description nvarchar(250) null,
	@AESType int null,
	@Enabled bit null,
	@KCommonUpdateKey int null
)
as

update [aesSystems] set
	SystemName = @SystemName,
	Description = @Description,
	AESType = @AESType,
	Enabled = @Enabled,
	KCommonUpdateKey = @KCommonUpdateKey
	where SystemCode = @SystemCode;").Execute();
        }
    }


    /// <summary>
    /// Redefines GetSystem so that its single-row result also returns KCommonUpdateKey.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2067, Description: "Modify procedure [aesSystems].[GetSystem] to handle new KCommonUpdateKey field")]
    public class DBUpdate_2067 : DBUpdateBase
    {
        public DBUpdate_2067()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // KCommonUpdateKey is appended as the thirteenth column, which is index 12 when
            // counting from zero. A reader that reads columns by position finds all earlier
            // columns at unchanged offsets.
            connection.CreateQuery(@"create or alter procedure [aesSystems].[GetSystem] 
(
	@SystemCode int
)
as

select 
	aesSystems.SystemCode, 
	aesSystems.SystemToCKey, 
	aesSystems.CKeyL0ToCKey, 
	aesSystems.SystemName, 
	aesSystems.Description, 
	aesSystems.KeyGroupL0Code, 
	aesSystems.OperatorGroupL0Code, 
	aesSystems.DeploymentGroupCode , 
	aesSystems.KeyGroupL2Code, 
	aesSystems.OperatorGroupL2Code,
	aesSystems.AESType,
	aesSystems.Enabled,
	aesSystems.KCommonUpdateKey
from 
	[aesSystems]
where
	aesSystems.SystemCode = @SystemCode;").Execute();
        }
    }

    /// <summary>
    /// Sets both the current Value and the DefaultValue of the RevalidationPeriodEnabled
    /// configuration row to the same literal. Any value chosen before this update is therefore
    /// overwritten, not only the default. If no row has that key name, nothing changes.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2068, Description: "Update default value of revalidation period")]
    public class DBUpdate_2068 : DBUpdateBase
    {
        public DBUpdate_2068()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"update configurations set Value = '366', DefaultValue = '366' where KeyName = 'RevalidationPeriodEnabled'").Execute();
        }
    }

    /// <summary>
    /// Creates a procedure that writes a caller-given value into the RevalidationPeriodEnabled
    /// configuration row. Update 2081 later replaces its body.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2069, Description: "Create Stored Procedure [electronicKeys].[UpdateRevalidationEnabledDefaultValue]")]
    public class DBUpdate_2069 : DBUpdateBase
    {
        public DBUpdate_2069()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Value and DefaultValue are both set from the one parameter, so after every call the
            // current value and the default are equal.
            connection.CreateQuery(@"create or alter procedure [electronicKeys].[UpdateRevalidationEnabledDefaultValue]
(
	@Value int
)
as

update 
	configurations
set
	DefaultValue = @Value,
	Value = @Value 
where 
	KeyName = 'RevalidationPeriodEnabled';").Execute();
        }
    }

    /// <summary>
    /// Adds a nullable nvarchar(4000) column named ServerCertificateCA to controllers. Existing
    /// controller rows get null.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2070, Description: "Add field CertificateCA to the Controllers table")]
    public class DBUpdate_2070 : DBUpdateBase
    {
        public DBUpdate_2070()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"alter table controllers
add ServerCertificateCA nvarchar(4000) null;").Execute();
        }
    }

    /// <summary>
    /// Redefines CreateController and UpdateController so that both carry ServerCertificateCA.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2071, Description: "Change Stored Procedure [controllers].[UpdateController] and [controllers].[CreateController] to handle CACertificate field")]
    public class DBUpdate_2071 : DBUpdateBase
    {
        public DBUpdate_2071()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // CreateController now takes twenty-eight parameters, none with a default value, so
            // every caller must supply ServerCertificateCA. The column list and the values list
            // are positional and must stay in the same order whenever a column is added.
            connection.CreateQuery(@"create or alter procedure [controllers].[CreateController]
(
	@ID nvarchar(450) null,
	@Type tinyint null,
	@Name nvarchar(50) null,
	@MerchantID nvarchar(50) null,
	@Address nvarchar(250) null,
	@Port nvarchar(5) null,
	@Delay int null,
	@PreferredProcessor nvarchar(150) null,
	@OwnerUser nvarchar(250) null,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@BaseAppAddonsPassword nvarchar(100) null,
	@CompatibilitySoftwareVersion nvarchar(50) null,
	@CompatibilityHardwareVersion nvarchar(50) null,
	@CompatibilityReleaseSet nvarchar(50) null,
	@BuildingID int null,	
	@CPServerCode nvarchar(50) null,
	@RemoteDefaultStart tinyint null,
	@KOemMasterKeyFromFactory tinyint null,
	@KnobsInstalled tinyint null,
	@RealTimeClockInstalled tinyint null,
	@Compatibility tinyint null,
	@BluetoothFailed tinyint null,
	@USBFailed tinyint null,
	@GPSFailed tinyint null,
	@ActiveWallPDConnections nvarchar(max) null,
	@ActiveEndpoints nvarchar(max) null,
	@ServerCertificateCA nvarchar(4000) null
)
as

insert into [controllers] ([ID], [Type], [Name], [MerchantID], [Address], [Port], [Delay], [PreferredProcessor], [OwnerUser], [ModificationUser], [ModificationDate], [BaseAppAddonsPassword], [CompatibilitySoftwareVersion], [CompatibilityHardwareVersion], [CompatibilityReleaseSet], [BuildingID], [CPServerCode], [RemoteDefaultStart], [KOemMasterKeyFromFactory], [KnobsInstalled], [RealTimeClockInstalled], [Compatibility], [BluetoothFailed], [USBFailed], [GPSFailed], [ActiveWallPDConnections], [ActiveEndpoints], [ServerCertificateCA])
values (@ID, @Type, @Name, @MerchantID, @Address, @Port, @Delay, @PreferredProcessor, @OwnerUser, @ModificationUser, @ModificationDate, @BaseAppAddonsPassword, @CompatibilitySoftwareVersion, @CompatibilityHardwareVersion, @CompatibilityReleaseSet, @BuildingID, @CPServerCode, @RemoteDefaultStart, @KOemMasterKeyFromFactory, @KnobsInstalled, @RealTimeClockInstalled, @Compatibility, @BluetoothFailed, @USBFailed, @GPSFailed, @ActiveWallPDConnections, @ActiveEndpoints, @ServerCertificateCA);").Execute();

            // UpdateController writes every column except ID on the row whose ID matches. Passing
            // null for any parameter clears that column, so a caller must resend current values
            // for fields it does not mean to change.
            connection.CreateQuery(@"create or alter procedure [controllers].[UpdateController]
(
	@ID nvarchar(450) null,
	@Type tinyint null,
	@Name nvarchar(50) null,
	@MerchantID nvarchar(50) null,
	@Address nvarchar(250) null,
	@Port nvarchar(5) null,
	@Delay int null,
	@PreferredProcessor nvarchar(150) null,
	@OwnerUser nvarchar(250) null,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@BaseAppAddonsPassword nvarchar(100) null,
	@CompatibilitySoftwareVersion nvarchar(50) null,
	@CompatibilityHardwareVersion nvarchar(50) null,
	@CompatibilityReleaseSet nvarchar(50) null,
	@BuildingID int null,	
	@CPServerCode nvarchar(50) null,
	@RemoteDefaultStart tinyint null,
	@KOemMasterKeyFromFactory tinyint null,
	@KnobsInstalled tinyint null,
	@RealTimeClockInstalled tinyint null,
	@Compatibility tinyint null,
	@BluetoothFailed tinyint null,
	@USBFailed tinyint null,
	@GPSFailed tinyint null,
	@ActiveWallPDConnections nvarchar(max) null,
	@ActiveEndpoints nvarchar(max) null,
	@ServerCertificateCA nvarchar(4000) null
)
as

update [controllers] set [Type] = @Type, [Name] = @Name, [MerchantID] = @MerchantID, [Address] = @Address, [Port] = @Port, [Delay] = @Delay, [PreferredProcessor] = @PreferredProcessor, [OwnerUser] = @OwnerUser, [ModificationUser] = @ModificationUser, [ModificationDate] = @ModificationDate, [BaseAppAddonsPassword] = @BaseAppAddonsPassword, [CompatibilitySoftwareVersion] = @CompatibilitySoftwareVersion, [CompatibilityHardwareVersion] = @CompatibilityHardwareVersion, [CompatibilityReleaseSet] = @CompatibilityReleaseSet, [BuildingID] = @BuildingID, [CPServerCode] = @CPServerCode, [RemoteDefaultStart] = @RemoteDefaultStart, [KOemMasterKeyFromFactory] = @KOemMasterKeyFromFactory, [KnobsInstalled] = @KnobsInstalled, [RealTimeClockInstalled] = @RealTimeClockInstalled, [Compatibility] = @Compatibility, [BluetoothFailed] = @BluetoothFailed, [USBFailed] = @USBFailed, [GPSFailed] = @GPSFailed, [ActiveWallPDConnections] = @ActiveWallPDConnections, [ActiveEndpoints] = @ActiveEndpoints, [ServerCertificateCA] = @ServerCertificateCA
where [ID] = @ID;").Execute();
        }
    }

    /// <summary>
    /// Adds WallPDCertificatePrivate and WallPDCertificate to remotePDs as nullable nvarchar(4000)
    /// columns with a null default. Both alter statements run in one batch, and existing rows get
    /// null in both.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2072, Description: "Add fields WallPDCertificate and WallPDCertificatePrivate to the RemotePDs table")]
    public class DBUpdate_2072 : DBUpdateBase
    {
        public DBUpdate_2072()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"alter table remotePDs
add [WallPDCertificatePrivate] nvarchar(4000) default NULL;

alter table remotePDs
add [WallPDCertificate] nvarchar(4000) default NULL;").Execute();
        }
    }

    /// <summary>
    /// Replaces CreateRemotePD and UpdateRemotePD with versions that carry the two new certificate
    /// columns.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2073, Description: "Change Stored Procedure [remotePDs].[UpdateRemotePD] and [remotePDs].[CreateRemotePD] to handle WallPDCertificate and WallPDCertificatePrivate fields")]
    public class DBUpdate_2073 : DBUpdateBase
    {
        public DBUpdate_2073()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The new definition takes eleven parameters with no defaults, so callers must pass
            // WallPDCertificate and WallPDCertificatePrivate even when they are null.
            connection.CreateQuery(@"create or alter procedure [remotePDs].[CreateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000)
)
as

insert into [remotePDs] ([ID], [Type], [Name], [Model], [Description], [Serial], [Bluetooth], [BatteryTypeInstalled], [CPCPublicCertificate], [WallPDCertificate], [WallPDCertificatePrivate])
values (@ID, @Type, @Name, @Model, @Description, @Serial, @Bluetooth, @BatteryTypeInstalled, @CPCPublicCertificate, @WallPDCertificate, @WallPDCertificatePrivate);").Execute();

            // Updates every listed remotePDs column on the row whose ID matches. A null argument
            // clears its column.
            connection.CreateQuery(@"create or alter procedure [remotePDs].[UpdateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000)
)
as

update [remotePDs] set [Type] = @Type, [Name] = @Name, [Model] = @Model, [Description] = @Description, [Serial] = @Serial, [Bluetooth] = @Bluetooth, [BatteryTypeInstalled] = @BatteryTypeInstalled, [CPCPublicCertificate] = @CPCPublicCertificate, [WallPDCertificate] = @WallPDCertificate, [WallPDCertificatePrivate] = @WallPDCertificatePrivate
where [ID] = @ID;
").Execute();
        }
    }

    /// <summary>
    /// Uses plain alter procedure, which fails if a procedure does not exist yet. It therefore
    /// depends on the earlier updates that created these four procedures having run first, as the
    /// update numbering ensures.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2074, Description: "Change Stored Procedure [remotePDs].[UpdateRemotePD], [remotePDs].[CreateRemotePD], [controllers].[CreateController] and [controllers].[UpdateController] ")]
    public class DBUpdate_2074 : DBUpdateBase
    {
        public DBUpdate_2074()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // UpdateRemotePD now also writes ModificationUser and ModificationDate. OwnerUser is
            // not a parameter here, so an update keeps the stored owner.
            connection.CreateQuery(@"alter procedure [remotePDs].[UpdateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000),
	@ModificationUser nvarchar(250),
	@ModificationDate datetime
)
as

update [remotePDs] set [Type] = @Type, [Name] = @Name, [Model] = @Model, [Description] = @Description, [Serial] = @Serial, [Bluetooth] = @Bluetooth, [BatteryTypeInstalled] = @BatteryTypeInstalled, [CPCPublicCertificate] = @CPCPublicCertificate, [WallPDCertificate] = @WallPDCertificate, [WallPDCertificatePrivate] = @WallPDCertificatePrivate, [ModificationUser] = @ModificationUser, [ModificationDate] = @ModificationDate
where [ID] = @ID;").Execute();

            // CreateRemotePD now records OwnerUser together with the modification user and date
            // when the row is first inserted.
            connection.CreateQuery(@"alter procedure [remotePDs].[CreateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000),
	@OwnerUser nvarchar(250),
	@ModificationUser nvarchar(250),
	@ModificationDate datetime
)
as

insert into [remotePDs] ([ID], [Type], [Name], [Model], [Description], [Serial], [Bluetooth], [BatteryTypeInstalled], [CPCPublicCertificate], [WallPDCertificate], [WallPDCertificatePrivate], [OwnerUser], [ModificationUser], [ModificationDate])
values (@ID, @Type, @Name, @Model, @Description, @Serial, @Bluetooth, @BatteryTypeInstalled, @CPCPublicCertificate, @WallPDCertificate, @WallPDCertificatePrivate, @OwnerUser, @ModificationUser, @ModificationDate);").Execute();

            // CreateController gains ServerCertificatePrivate right after ServerCertificateCA in
            // the parameters, the column list and the values list, which keeps the positional
            // insert aligned. It now has twenty-nine required parameters.
            connection.CreateQuery(@"alter procedure [controllers].[CreateController]
(
	@ID nvarchar(450) null,
	@Type tinyint null,
	@Name nvarchar(50) null,
	@MerchantID nvarchar(50) null,
	@Address nvarchar(250) null,
	@Port nvarchar(5) null,
	@Delay int null,
	@PreferredProcessor nvarchar(150) null,
	@OwnerUser nvarchar(250) null,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@BaseAppAddonsPassword nvarchar(100) null,
	@CompatibilitySoftwareVersion nvarchar(50) null,
	@CompatibilityHardwareVersion nvarchar(50) null,
	@CompatibilityReleaseSet nvarchar(50) null,
	@BuildingID int null,	
	@CPServerCode nvarchar(50) null,
	@RemoteDefaultStart tinyint null,
	@KOemMasterKeyFromFactory tinyint null,
	@KnobsInstalled tinyint null,
	@RealTimeClockInstalled tinyint null,
	@Compatibility tinyint null,
	@BluetoothFailed tinyint null,
	@USBFailed tinyint null,
	@GPSFailed tinyint null,
	@ActiveWallPDConnections nvarchar(max) null,
	@ActiveEndpoints nvarchar(max) null,
	@ServerCertificateCA nvarchar(4000) null,
	@ServerCertificatePrivate nvarchar(4000) null
)
as

insert into [controllers] ([ID], [Type], [Name], [MerchantID], [Address], [Port], [Delay], [PreferredProcessor], [OwnerUser], [ModificationUser], [ModificationDate], [BaseAppAddonsPassword], [CompatibilitySoftwareVersion], [CompatibilityHardwareVersion], [CompatibilityReleaseSet], [BuildingID], [CPServerCode], [RemoteDefaultStart], [KOemMasterKeyFromFactory], [KnobsInstalled], [RealTimeClockInstalled], [Compatibility], [BluetoothFailed], [USBFailed], [GPSFailed], [ActiveWallPDConnections], [ActiveEndpoints], [ServerCertificateCA], [ServerCertificatePrivate])
values (@ID, @Type, @Name, @MerchantID, @Address, @Port, @Delay, @PreferredProcessor, @OwnerUser, @ModificationUser, @ModificationDate, @BaseAppAddonsPassword, @CompatibilitySoftwareVersion, @CompatibilityHardwareVersion, @CompatibilityReleaseSet, @BuildingID, @CPServerCode, @RemoteDefaultStart, @KOemMasterKeyFromFactory, @KnobsInstalled, @RealTimeClockInstalled, @Compatibility, @BluetoothFailed, @USBFailed, @GPSFailed, @ActiveWallPDConnections, @ActiveEndpoints, @ServerCertificateCA, @ServerCertificatePrivate);").Execute();

            // UpdateController gains the same ServerCertificatePrivate parameter and assignment.
            // As before, every column except ID is overwritten on the matching row.
            connection.CreateQuery(@"alter procedure [controllers].[UpdateController]
(
	@ID nvarchar(450) null,
	@Type tinyint null,
	@Name nvarchar(50) null,
	@MerchantID nvarchar(50) null,
	@Address nvarchar(250) null,
	@Port nvarchar(5) null,
	@Delay int null,
	@PreferredProcessor nvarchar(150) null,
	@OwnerUser nvarchar(250) null,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@BaseAppAddonsPassword nvarchar(100) null,
	@CompatibilitySoftwareVersion nvarchar(50) null,
	@CompatibilityHardwareVersion nvarchar(50) null,
	@CompatibilityReleaseSet nvarchar(50) null,
	@BuildingID int null,	
	@CPServerCode nvarchar(50) null,
	@RemoteDefaultStart tinyint null,
	@KOemMasterKeyFromFactory tinyint null,
	@KnobsInstalled tinyint null,
	@RealTimeClockInstalled tinyint null,
	@Compatibility tinyint null,
	@BluetoothFailed tinyint null,
	@USBFailed tinyint null,
	@GPSFailed tinyint null,
	@ActiveWallPDConnections nvarchar(max) null,
	@ActiveEndpoints nvarchar(max) null,
	@ServerCertificateCA nvarchar(4000) null,
	@ServerCertificatePrivate nvarchar(4000) null
)
as

update [controllers] set [Type] = @Type, [Name] = @Name, [MerchantID] = @MerchantID, [Address] = @Address, [Port] = @Port, [Delay] = @Delay, [PreferredProcessor] = @PreferredProcessor, [OwnerUser] = @OwnerUser, [ModificationUser] = @ModificationUser, [ModificationDate] = @ModificationDate, [BaseAppAddonsPassword] = @BaseAppAddonsPassword, [CompatibilitySoftwareVersion] = @CompatibilitySoftwareVersion, [CompatibilityHardwareVersion] = @CompatibilityHardwareVersion, [CompatibilityReleaseSet] = @CompatibilityReleaseSet, [BuildingID] = @BuildingID, [CPServerCode] = @CPServerCode, [RemoteDefaultStart] = @RemoteDefaultStart, [KOemMasterKeyFromFactory] = @KOemMasterKeyFromFactory, [KnobsInstalled] = @KnobsInstalled, [RealTimeClockInstalled] = @RealTimeClockInstalled, [Compatibility] = @Compatibility, [BluetoothFailed] = @BluetoothFailed, [USBFailed] = @USBFailed, [GPSFailed] = @GPSFailed, [ActiveWallPDConnections] = @ActiveWallPDConnections, [ActiveEndpoints] = @ActiveEndpoints, [ServerCertificateCA] = @ServerCertificateCA, [ServerCertificatePrivate] = @ServerCertificatePrivate
where [ID] = @ID;").Execute();
        }
    }

    /// <summary>
    /// Creates the revalidatedKeysNotifications table only when no user table (type 'U') with that
    /// name exists, so a repeated run is skipped. All five columns are not null, and ID is unique,
    /// so a second row with the same ID is rejected.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2075, Description: "Create the table RevalidatedKeysNotifications")]
    public class DBUpdate_2075 : DBUpdateBase
    {
        public DBUpdate_2075()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The sys.objects check matches the name in any schema. An existing table of that name
            // in another schema therefore also skips the create.
            connection.CreateQuery(@"
if not exists(select 1 from sys.objects where name = 'revalidatedKeysNotifications' and type = 'U')
create table [revalidatedKeysNotifications]
(
	[ID] nvarchar(450) not null unique,
	[RevalidationDate] datetime not null,
	[SystemCode] int not null,
	[ElectronicKeyID] nvarchar(450) not null,
	[NotificationSent] tinyint not null
);").Execute();
        }
    }

    /// <summary>
    /// Creates the revalidatedKeysNotifications schema if it is missing. The procedures from 2078
    /// to 2080 are created inside this schema.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2076, Description: "Create the schema revalidatedKeysNotifications")]
    public class DBUpdate_2076 : DBUpdateBase
    {
        public DBUpdate_2076()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // CREATE SCHEMA must be the only statement in its batch, so it is wrapped in exec.
            // That lets it sit inside the if block, which keeps the update safe to run again.
            connection.CreateQuery(@"if not exists(select 1 from sys.schemas where name = 'revalidatedKeysNotifications')
begin
	exec('create schema [revalidatedKeysNotifications]')
end").Execute();
        }
    }

    /// <summary>
    /// Adds a named unique index on the ID column of the notifications table. It has no existence
    /// check, so running it a second time fails because the index name already exists.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2077, Description: "Create the main index for the RevalidatedKeysNotifications table")]
    public class DBUpdate_2077 : DBUpdateBase
    {
        public DBUpdate_2077()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The index is declared unique on ID, the same column the table already constrains as
            // unique. It refers to the table by the unqualified name it was created with in 2075.
            connection.CreateQuery(@"create unique index [IX_RevalidatedKeysNotifications_ID] on [revalidatedKeysNotifications]([ID]);").Execute();
        }
    }

    /// <summary>
    /// Inserts one notification row through a procedure in the new schema, so update 2076 must have
    /// run first.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2078, Description: "Create the stored procedure [revalidatedKeysNotifications].[CreateRevalidatedKeyNotification]")]
    public class DBUpdate_2078 : DBUpdateBase
    {
        public DBUpdate_2078()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The parameters accept null, but every table column is not null, so a null argument
            // makes the insert fail. A repeated ID is rejected by the unique constraint and the
            // unique index.
            connection.CreateQuery(@"create or alter procedure [revalidatedKeysNotifications].[CreateRevalidatedKeyNotification]
(
	@ID nvarchar(450) null,
	@RevalidationDate datetime null,
	@SystemCode int null,
	@ElectronicKeyID nvarchar(450) null,
	@NotificationSent tinyint null
)
as

insert into [revalidatedKeysNotifications] ([ID], [RevalidationDate], [SystemCode], [ElectronicKeyID], [NotificationSent])
values (@ID, @RevalidationDate, @SystemCode, @ElectronicKeyID, @NotificationSent);").Execute();
        }
    }

    /// <summary>
    /// Removes every notification of one system, whether or not it has been sent.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2079, Description: "Create the stored procedure [revalidatedKeysNotifications].[DeleteRevalidatedKeysNotificationsBySystem]")]
    public class DBUpdate_2079 : DBUpdateBase
    {
        public DBUpdate_2079()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // With default ANSI null handling, a null SystemCode matches no row, so nothing is
            // deleted.
            connection.CreateQuery(@"create or alter procedure [revalidatedKeysNotifications].[DeleteRevalidatedKeysNotificationsBySystem]
(
	@SystemCode int null
)
as

delete from [revalidatedKeysNotifications] where [SystemCode] = @SystemCode;
").Execute();
        }
    }

    /// <summary>
    /// Returns the notifications of one system that have one given NotificationSent value. To get
    /// both sent and unsent rows, a caller must make two calls.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2080, Description: "Create the stored procedure [revalidatedKeysNotifications].[GetRevalidatedKeysNotificationsBySystem]")]
    public class DBUpdate_2080 : DBUpdateBase
    {
        public DBUpdate_2080()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Both filters use equality, so a null argument for either parameter returns no rows
            // under default ANSI null handling.
            connection.CreateQuery(@"create or alter procedure [revalidatedKeysNotifications].[GetRevalidatedKeysNotificationsBySystem]
(
	@SystemCode int null,
	@NotificationSent tinyint null
)
as

select [ID], [RevalidationDate], [SystemCode], [ElectronicKeyID], [NotificationSent]   
from [revalidatedKeysNotifications] where [SystemCode] = @SystemCode and [NotificationSent] = @NotificationSent;").Execute();
        }
    }

    /// <summary>
    /// Replaces the procedure from 2069, keeping its configuration update and adding a second
    /// statement that caps stored revalidation dates.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2081, Description: "Update Stored Procedure [electronicKeys].[UpdateRevalidationEnabledDefaultValue] to also update revalidation date")]
    public class DBUpdate_2081 : DBUpdateBase
    {
        public DBUpdate_2081()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The second statement runs on every call, whatever @Value is. It caps enabled
            // revalidation dates at five years from the server's current time. For example, a date
            // seven years ahead is moved back to exactly five years from now, while a date three
            // years ahead or any row with Enabled other than 1 is left unchanged.
            connection.CreateQuery(@"create or alter procedure [electronicKeys].[UpdateRevalidationEnabledDefaultValue]
(
	@Value int
)
as

update 
	configurations
set
	DefaultValue = @Value,
	Value = @Value 
where 
	KeyName = 'RevalidationPeriodEnabled';

update revalidationDates set RevalidationDate = dateadd(year, 5, getDate()) where Enabled = 1 and RevalidationDate > dateadd(year, 5, getDate())").Execute();
        }
    }

    /// <summary>
    /// Redefines UpdateKeyGroup, but only on databases where update 1155 has not been recorded as
    /// applied.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2082, Description: "Change procedure update key group to add id key line")]
    public class DBUpdate_2082 : DBUpdateBase
    {
        public DBUpdate_2082()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // This number is only used as the update to check in the IsDBUpdateApplied call below.
            int updateNotNeeded = 1155;

            // The database manager is resolved through the service locator when Execute runs. When
            // it reports the update as applied, the method returns before any SQL, and the
            // procedure keeps its existing definition.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateNotNeeded, connection))
            {
                return;
            }

            // The procedure overwrites twelve keyGroups columns on the row whose KeyGroupID
            // matches. Any null argument clears its column, and if no key group matches, zero rows
            // change.
            connection.CreateQuery(@"create or alter procedure [keyGroups].[UpdateKeyGroup] 
(
	@KeyGroupID int,
	@AESType int,
	@RemoveEmergencies int,
	@DownloadAccessLogs int,
	@StandardUsersSchedule int,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@AccessLog int,
	@UsersSchedule int,
	@Revalidation int,
	@RadioActivity int,
	@Emergencies int,
	@Maintenance int
)
as
	update 
		[keyGroups] 
	set
		AESType = @AESType,
		RemoveEmergencies = @RemoveEmergencies,
		DownloadAccessLogs = @DownloadAccessLogs,
		StandardUsersSchedule = @StandardUsersSchedule,
		ModificationUser = @ModificationUser,
		ModificationDate = @ModificationDate,
		AccessLog = @AccessLog,
		UsersSchedule = @UsersSchedule,
		Revalidation = @Revalidation,
		RadioActivity = @RadioActivity,
		Emergencies = @Emergencies,
		Maintenance = @Maintenance
	where 
		KeyGroupID = @KeyGroupID;").Execute();
        }
    }

    /// <summary>
    /// Adds ServerCertificateExpirationDate as a not-null datetime with a getUTCDate default.
    /// Because the column is not null and has a default, SQL Server fills every existing controller
    /// row with the UTC time at which this alter runs. Updates 2085 and 2087 may later overwrite
    /// that value with a certificate date.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2083, Description: "Add new field ServerCertificateExpirationDate to Controllers table")]
    public class DBUpdate_2083 : DBUpdateBase
    {
        public DBUpdate_2083()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"alter table controllers
add [ServerCertificateExpirationDate] datetime not null default getUTCDate();
").Execute();
        }
    }

    /// <summary>
    /// Uses plain alter procedure, so CreateController and UpdateController must already exist.
    /// Both gain a thirtieth parameter for the expiration date.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2084, Description: "Change Stored Procedure [controllers].[CreateController] and [controllers].[UpdateController] to handle ServerCertificateExpirationDate")]
    public class DBUpdate_2084 : DBUpdateBase
    {
        public DBUpdate_2084()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The parameter is declared nullable, but the column is not null. An explicit null in
            // the insert is rejected, because the column default only applies when the column is
            // left out of the insert list.
            connection.CreateQuery(@"alter procedure [controllers].[CreateController]
(
	@ID nvarchar(450) null,
	@Type tinyint null,
	@Name nvarchar(50) null,
	@MerchantID nvarchar(50) null,
	@Address nvarchar(250) null,
	@Port nvarchar(5) null,
	@Delay int null,
	@PreferredProcessor nvarchar(150) null,
	@OwnerUser nvarchar(250) null,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@BaseAppAddonsPassword nvarchar(100) null,
	@CompatibilitySoftwareVersion nvarchar(50) null,
	@CompatibilityHardwareVersion nvarchar(50) null,
	@CompatibilityReleaseSet nvarchar(50) null,
	@BuildingID int null,	
	@CPServerCode nvarchar(50) null,
	@RemoteDefaultStart tinyint null,
	@KOemMasterKeyFromFactory tinyint null,
	@KnobsInstalled tinyint null,
	@RealTimeClockInstalled tinyint null,
	@Compatibility tinyint null,
	@BluetoothFailed tinyint null,
	@USBFailed tinyint null,
	@GPSFailed tinyint null,
	@ActiveWallPDConnections nvarchar(max) null,
	@ActiveEndpoints nvarchar(max) null,
	@ServerCertificateCA nvarchar(4000) null,
	@ServerCertificatePrivate nvarchar(4000) null,
	@ServerCertificateExpirationDate datetime null
)
as

insert into [controllers] ([ID], [Type], [Name], [MerchantID], [Address], [Port], [Delay], [PreferredProcessor], [OwnerUser], [ModificationUser], [ModificationDate], [BaseAppAddonsPassword], [CompatibilitySoftwareVersion], [CompatibilityHardwareVersion], [CompatibilityReleaseSet], [BuildingID], [CPServerCode], [RemoteDefaultStart], [KOemMasterKeyFromFactory], [KnobsInstalled], [RealTimeClockInstalled], [Compatibility], [BluetoothFailed], [USBFailed], [GPSFailed], [ActiveWallPDConnections], [ActiveEndpoints], [ServerCertificateCA], [ServerCertificatePrivate], [ServerCertificateExpirationDate])
values (@ID, @Type, @Name, @MerchantID, @Address, @Port, @Delay, @PreferredProcessor, @OwnerUser, @ModificationUser, @ModificationDate, @BaseAppAddonsPassword, @CompatibilitySoftwareVersion, @CompatibilityHardwareVersion, @CompatibilityReleaseSet, @BuildingID, @CPServerCode, @RemoteDefaultStart, @KOemMasterKeyFromFactory, @KnobsInstalled, @RealTimeClockInstalled, @Compatibility, @BluetoothFailed, @USBFailed, @GPSFailed, @ActiveWallPDConnections, @ActiveEndpoints, @ServerCertificateCA, @ServerCertificatePrivate, @ServerCertificateExpirationDate);").Execute();

            // Same rule for updates: assigning a null ServerCertificateExpirationDate to the
            // not-null column makes the update fail.
            connection.CreateQuery(@"alter procedure [controllers].[UpdateController]
(
	@ID nvarchar(450) null,
	@Type tinyint null,
	@Name nvarchar(50) null,
	@MerchantID nvarchar(50) null,
	@Address nvarchar(250) null,
	@Port nvarchar(5) null,
	@Delay int null,
	@PreferredProcessor nvarchar(150) null,
	@OwnerUser nvarchar(250) null,
	@ModificationUser nvarchar(250) null,
	@ModificationDate datetime null,
	@BaseAppAddonsPassword nvarchar(100) null,
	@CompatibilitySoftwareVersion nvarchar(50) null,
	@CompatibilityHardwareVersion nvarchar(50) null,
	@CompatibilityReleaseSet nvarchar(50) null,
	@BuildingID int null,	
	@CPServerCode nvarchar(50) null,
	@RemoteDefaultStart tinyint null,
	@KOemMasterKeyFromFactory tinyint null,
	@KnobsInstalled tinyint null,
	@RealTimeClockInstalled tinyint null,
	@Compatibility tinyint null,
	@BluetoothFailed tinyint null,
	@USBFailed tinyint null,
	@GPSFailed tinyint null,
	@ActiveWallPDConnections nvarchar(max) null,
	@ActiveEndpoints nvarchar(max) null,
	@ServerCertificateCA nvarchar(4000) null,
	@ServerCertificatePrivate nvarchar(4000) null,
	@ServerCertificateExpirationDate datetime null
)
as

update [controllers] set [Type] = @Type, [Name] = @Name, [MerchantID] = @MerchantID, [Address] = @Address, [Port] = @Port, [Delay] = @Delay, [PreferredProcessor] = @PreferredProcessor, [OwnerUser] = @OwnerUser, [ModificationUser] = @ModificationUser, [ModificationDate] = @ModificationDate, [BaseAppAddonsPassword] = @BaseAppAddonsPassword, [CompatibilitySoftwareVersion] = @CompatibilitySoftwareVersion, [CompatibilityHardwareVersion] = @CompatibilityHardwareVersion, [CompatibilityReleaseSet] = @CompatibilityReleaseSet, [BuildingID] = @BuildingID, [CPServerCode] = @CPServerCode, [RemoteDefaultStart] = @RemoteDefaultStart, [KOemMasterKeyFromFactory] = @KOemMasterKeyFromFactory, [KnobsInstalled] = @KnobsInstalled, [RealTimeClockInstalled] = @RealTimeClockInstalled, [Compatibility] = @Compatibility, [BluetoothFailed] = @BluetoothFailed, [USBFailed] = @USBFailed, [GPSFailed] = @GPSFailed, [ActiveWallPDConnections] = @ActiveWallPDConnections, [ActiveEndpoints] = @ActiveEndpoints, [ServerCertificateCA] = @ServerCertificateCA, [ServerCertificatePrivate] = @ServerCertificatePrivate, [ServerCertificateExpirationDate] = @ServerCertificateExpirationDate
where [ID] = @ID;").Execute();
        }
    }

    /// <summary>
    /// Copies the expiration date of a .pfx file found in the remote certificates location into
    /// every controllers row. When no such file exists, it does nothing.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2085, Description: "Get certificate expiration date if it already exists")]
    public class DBUpdate_2085 : DBUpdateBase
    {
        public DBUpdate_2085()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // GetFiles searches only the top level of the folder, because no search option is
            // given. Its exceptions, such as the one for a missing directory, propagate out of
            // Execute. If several .pfx files exist, the file that is used depends on the order
            // GetFiles returns.
            string[] certificates = Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation(), @"*.pfx");

            // With no .pfx file, the column keeps the UTC time that update 2083 wrote into
            // existing rows.
            if (certificates.Length > 0)
            {
                // Get expiration date from certificate
                X509Certificate2 certificate = new X509Certificate2(certificates[0], "");
                // GetExpirationDateString returns the certificate's end date as text in local
                // time, formatted for the current culture. DateTime.Parse reads it back with the
                // same culture, so the stored value is local time with whole-second precision.
                DateTime expirationDate = DateTime.Parse(certificate.GetExpirationDateString());

                // The update has no where clause, so every controller row receives the same
                // expiration date.
                connection.CreateQuery(@"update [controllers] set
	ServerCertificateExpirationDate = @ServerCertificateExpirationDate")
                    .AddParameter("ServerCertificateExpirationDate", DatabaseParameterFieldType.DateTime, expirationDate)
                .Execute();
            }
        }
    }

    /// <summary>
    /// Rewrites the stored offline revalidation period from one integer encoding to another that
    /// also holds minutes.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2086, Description: "Update the OfflineRevalidationPeriod to handle the addition of minutes")]
    public class DBUpdate_2086 : DBUpdateBase
    {
        public DBUpdate_2086()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Reads the first column of the configuration row whose key is the offline
            // revalidation period setting, and reads it as an integer.
            int currentOfflineRevalidationPeriodValue = connection.CreateQuery("select Value from configurations where KeyName = @KeyName")
                .AddParameter("KeyName", DatabaseParameterFieldType.String, ConfigurationSettingsNames.RevalidationPeriodOffline)
            .ExecuteQuery().GetInteger(0);

            // The stored value is decoded with the idle-time helper, so the old value is read as
            // hours and minutes in that helper's encoding.
            ConfigurationCKeyIdleTimeUtils cKeyIdleTimeUtils = new ConfigurationCKeyIdleTimeUtils();
            
            // Both parts come from the same stored integer; hours and minutes are taken out
            // separately by the two helper calls.
            int currentOfflineRevalidationPeriodHoursValue = cKeyIdleTimeUtils.ValueToCKeyIdleHours(currentOfflineRevalidationPeriodValue);
            int currentOfflineRevalidationPeriodMinutesValue = cKeyIdleTimeUtils.ValueToCKeyIdleMinutes(currentOfflineRevalidationPeriodValue);

            // seconds are always 0
            int seconds = 0;

            // The decoded hours go in the first argument, the decoded minutes in the second, and
            // zero in the third. The helper folds them into a single integer.
            int newOfflineRevalidationPeriodValue = new ConfigurationRevalidationTimeUtils().DaysHoursAndMinutesToValue(
                currentOfflineRevalidationPeriodHoursValue,
                currentOfflineRevalidationPeriodMinutesValue,
                seconds
            );

            // Writes the re-encoded value back to the same configuration row. Running this update
            // again would decode an already converted value with the old idle-time decoder, so it
            // must run only once.
            connection.CreateQuery("update configurations set Value = @Value where KeyName = @KeyName")
                .AddParameter("Value", DatabaseParameterFieldType.Integer, newOfflineRevalidationPeriodValue)
                .AddParameter("KeyName", DatabaseParameterFieldType.String, ConfigurationSettingsNames.RevalidationPeriodOffline)
            .Execute();
        }
    }

    /// <summary>
    /// Repeats the certificate date copy into every controllers row, so the rows end up with the
    /// date of whichever .pfx file is found when this update runs.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2087, Description: "Update certificate expiration date if it already exists")]
    public class DBUpdate_2087 : DBUpdateBase
    {
        public DBUpdate_2087()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Same lookup as 2085: only the top level of the remote certificates folder is
            // searched, for .pfx files.
            string[] certificates = Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation(), @"*.pfx");

            if (certificates.Length > 0)
            {
                // Get expiration date from certificate
                X509Certificate2 certificate = new X509Certificate2(certificates[0], "");
                // As in 2085, the date is parsed from the local-time string that the certificate
                // returns, using the current culture.
                DateTime expirationDate = DateTime.Parse(certificate.GetExpirationDateString());

                // With no where clause, every controller row is set to this one date.
                connection.CreateQuery(@"update [controllers] set
	ServerCertificateExpirationDate = @ServerCertificateExpirationDate")
                    .AddParameter("ServerCertificateExpirationDate", DatabaseParameterFieldType.DateTime, expirationDate)
                .Execute();
            }
        }
    }

    /// <summary>
    /// Adds a nullable WallPDCertificateExpirationDate column to remotePDs with a null default.
    /// Existing rows hold null until update 2090 fills them.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2088, Description: "Add new field WallPDCertificateExpirationDate to RemotePDs table")]
    public class DBUpdate_2088 : DBUpdateBase
    {
        public DBUpdate_2088()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"alter table remotePDs
add [WallPDCertificateExpirationDate] datetime default NULL;").Execute();
        }
    }

    /// <summary>
    /// Replaces CreateRemotePD and UpdateRemotePD with create or alter, which substitutes the whole
    /// definition. The parameter lists written here become the complete sets, replacing the ones
    /// from 2074.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2089, Description: "Change Stored Procedure [remotePDs].[CreateRemotePD] and [remotePDs].[UpdateRemotePD] to handle WallPDCertificateExpirationDate")]
    public class DBUpdate_2089 : DBUpdateBase
    {
        public DBUpdate_2089()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The procedure takes twelve parameters, none with a default value. The expiration
            // date may be null because the column allows it.
            connection.CreateQuery(@"create or alter procedure [remotePDs].[CreateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000),
	@WallPDCertificateExpirationDate datetime null
)
as

insert into [remotePDs] ([ID], [Type], [Name], [Model], [Description], [Serial], [Bluetooth], [BatteryTypeInstalled], [CPCPublicCertificate], [WallPDCertificate], [WallPDCertificatePrivate], [WallPDCertificateExpirationDate])
values (@ID, @Type, @Name, @Model, @Description, @Serial, @Bluetooth, @BatteryTypeInstalled, @CPCPublicCertificate, @WallPDCertificate, @WallPDCertificatePrivate, @WallPDCertificateExpirationDate);").Execute();

            // The update overwrites every listed column on the row whose ID matches, including the
            // new expiration date.
            connection.CreateQuery(@"create or alter procedure [remotePDs].[UpdateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000),
	@WallPDCertificateExpirationDate datetime null
)
as

update [remotePDs] set [Type] = @Type, [Name] = @Name, [Model] = @Model, [Description] = @Description, [Serial] = @Serial, [Bluetooth] = @Bluetooth, [BatteryTypeInstalled] = @BatteryTypeInstalled, [CPCPublicCertificate] = @CPCPublicCertificate, [WallPDCertificate] = @WallPDCertificate, [WallPDCertificatePrivate] = @WallPDCertificatePrivate, [WallPDCertificateExpirationDate] = @WallPDCertificateExpirationDate
where [ID] = @ID;
").Execute();
        }
    }

    /// <summary>
    /// Copies the expiration date of a .pfx file from the remote certificates folder into every
    /// remotePDs row. When no file is found, it does nothing.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2090, Description: "Update WallPD certificate expiration date with the current value of the CLM certificate")]
    public class DBUpdate_2090 : DBUpdateBase
    {
        public DBUpdate_2090()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Looks up .pfx files the same way as 2085, so any exception from GetFiles propagates.
            string[] certificates = Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation(), @"*.pfx");

            if (certificates.Length > 0)
            {
                // Get expiration date from certificate
                X509Certificate2 certificate = new X509Certificate2(certificates[0], "");
                // The value is the certificate's local-time end date, parsed back with the current
                // culture.
                DateTime expirationDate = DateTime.Parse(certificate.GetExpirationDateString());

                // No where clause: every remote PD gets the same expiration date.
                connection.CreateQuery(@"update [remotePDs] set
	WallPDCertificateExpirationDate = @WallPDCertificateExpirationDate")
                    .AddParameter("WallPDCertificateExpirationDate", DatabaseParameterFieldType.DateTime, expirationDate)
                .Execute();
            }
        }
    }

    /// <summary>
    /// Reshapes auditTrailCylinders, unless update 1156 is already recorded as applied.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2091, Description: "Update audit trail cylinders to add column cylinder side")]
    public class DBUpdate_2091 : DBUpdateBase
    {
        public DBUpdate_2091()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            int updateNotNeeded = 1156;

            // If the manager reports 1156 as applied, the method returns before the alter, so the
            // table is left as it is.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateNotNeeded, connection))
            {
                return;
            }

            // The three statements run in order in one batch. Side is added as not null with
            // default '0', so existing rows receive '0'. OwnerCylinderCode is added as nullable.
            // ElectronicKeyID is then dropped, and its data is removed with it.
            connection.CreateQuery(@"alter table auditTrailCylinders add [Side] char(1) not null default '0';
alter table auditTrailCylinders add [OwnerCylinderCode] int null;
alter table auditTrailCylinders drop column ElectronicKeyID; ").Execute();
        }
    }

    /// <summary>
    /// Redefines the cylinder audit trail insert procedure so it writes Side and OwnerCylinderCode,
    /// unless update 1157 is recorded as applied.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2092, Description: "Update procedure create audit trail item to add column cylinder side")]
    public class DBUpdate_2092 : DBUpdateBase
    {
        public DBUpdate_2092()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            int updateNotNeeded = 1157;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateNotNeeded, connection))
            {
                return;
            }

            // The insert lists twenty-two columns in the same order as its values. Passing null
            // for Side inserts an explicit null, which the not-null Side column rejects, because
            // its default only applies when the column is omitted. The procedure returns 0.
            connection.CreateQuery(@"create or alter procedure [auditTrail].[CreateCylinderAuditTrailItem]
(
	@ID nvarchar(450) null,
	@EventDate datetime null,
	@SessionID nvarchar(450) null,
	@EventCode int null,
	@OfflineUser nvarchar(250) null,
	@SystemCode int null,
	@KeyGroupL0Code int null,
	@OperatorGroupL0Code int null,
	@OperatorProfileL0Code int null,
	@KCommonL0UpdateKey int null,
	@Cylinder tinyint null,
	@OwnerKeyCode int null,
	@OwnerKeyGroupCode int null,
	@OwnerKeyKCommonUpdateKey int null,
	@EndpointType tinyint null,
	@BuildingID int null,	
	@BuildingName nvarchar(50) null,
	@PDMASerial nvarchar(50) null,
	@Client tinyint null,
	@Source tinyint null,
	@Side char(1) null,
	@OwnerCylinderCode int null
)
as

insert into [auditTrailCylinders] ([ID], [EventDate], [SessionID], [EventCode], [OfflineUser], [SystemCode], [KeyGroupL0Code], [OperatorGroupL0Code], [OperatorProfileL0Code], [KCommonL0UpdateKey], [Cylinder], [OwnerKeyCode], [OwnerKeyGroupCode], [OwnerKeyKCommonUpdateKey], [EndpointType], [BuildingID], [BuildingName], [PDMASerial], [Client], [Source], [Side], [OwnerCylinderCode])
values (@ID, @EventDate, @SessionID, @EventCode, @OfflineUser, @SystemCode, @KeyGroupL0Code, @OperatorGroupL0Code, @OperatorProfileL0Code, @KCommonL0UpdateKey, @Cylinder, @OwnerKeyCode, @OwnerKeyGroupCode, @OwnerKeyKCommonUpdateKey, @EndpointType, @BuildingID, @BuildingName, @PDMASerial, @Client, @Source, @Side, @OwnerCylinderCode);

return 0;").Execute();
        }
    }

    /// <summary>
    /// Redefines the batched cylinder audit trail delete, unless update 1158 is recorded as
    /// applied.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2093, Description: "Alter procedure delete cylinder audit trail to take in consideration the cylinder side")]
    public class DBUpdate_2093 : DBUpdateBase
    {
        public DBUpdate_2093()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            int updateNotNeeded = 1158;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateNotNeeded, connection))
            {
                return;
            }

            // Deletes in batches of the ConfigurationAuditTrailDeleteLimit value, using set
            // rowcount, and loops while a batch deletes exactly that many rows. With a limit of
            // 1000 and 2500 matching rows, the batches are 1000, 1000 and 500, and the loop stops
            // after the third. Rows are chosen by offline user, so all rows of any user with a
            // matching event before the date are deleted. Event codes are split on the delimiter
            // stored in settings for the current session's application, and empty items are
            // ignored. A null list matches every event code. If the limit row is missing, the loop
            // does not run.
            connection.CreateQuery(@"create or alter procedure [auditTrail].[DeleteCylinderAuditTrailBefore]
(
	@BeforeDate datetime,
	@EventCodesList nvarchar(max) null
)
as

declare @EventCodesListQuotes nvarchar(max)

declare @CurrentLimit int

set @CurrentLimit = (select [Value] from [configurations] where [KeyName] = 'ConfigurationAuditTrailDeleteLimit');

declare @rowsCount int

set @rowsCount = @CurrentLimit;

while @rowsCount = @CurrentLimit
	begin
		set rowcount @CurrentLimit;

		delete from auditTrailCylinders          
		where offlineUser in      
        (      
            select offlineUser from      
			(      
				select distinct offlineUser, eventDate from      
                auditTrailCylinders      
				where      
					(eventCode in (select Item from dbo.StringToTable(@EventCodesList, (	
					select char(keyValue) from settings where keyName = 'DelimiterSymbol' and applicationCode = (	
					select applicationcode from sessions where ID = @@SPID))) where item != '') or @EventCodesList is null) 
					and EventDate < @BeforeDate      
			) as tmpAuditTrail    
		);


		set @rowsCount = @@ROWCOUNT;
	end

	
set rowcount 0; 

return 0").ExecuteQuery();
        }
    }

    /// <summary>
    /// Redefines the paged cylinder audit trail read so it returns Side and OwnerCylinderCode,
    /// unless update 1159 is recorded as applied.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2094, Description: "Alter procedure get audit trail by cylinder to include cylinder side")]
    public class DBUpdate_2094 : DBUpdateBase
    {
        public DBUpdate_2094()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            int updateNotNeeded = 1159;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateNotNeeded, connection))
            {
                return;
            }

            // Paging is done by offline user. GetCylinderOfflineUsersIndexed fills a temporary
            // table with the users for the requested index range, and then all audit rows of those
            // users are joined and returned. An @EventDateOrder of 0 sorts by date descending and
            // 1 sorts ascending. Any other value leaves both order expressions null, so the row
            // order is not defined.
            connection.CreateQuery(@"create or alter procedure [auditTrail].[GetCylinderAuditTrail]
(
	@StartIndex int,
	@EndIndex int,
	@EventDateOrder tinyint null,
	@Client tinyint null,
	@Source tinyint null
)
as

create table [#offlineUsers]
(
	[OfflineUser] nvarchar(250)
)

insert into [#offlineUsers] exec [auditTrail].[GetCylinderOfflineUsersIndexed] @StartIndex, @EndIndex, @EventDateOrder, @Client, @Source

select
    [auditCylinder].[ID], [auditCylinder].[EventDate], [auditCylinder].[SessionID], [auditCylinder].[EventCode], 
    [auditCylinder].[OfflineUser], [auditCylinder].[SystemCode], [auditCylinder].[KeyGroupL0Code], 
    [auditCylinder].[OperatorGroupL0Code], [auditCylinder].[OperatorProfileL0Code], 
    [auditCylinder].[KCommonL0UpdateKey], [auditCylinder].[Cylinder], 
    [auditCylinder].[OwnerKeyCode], [auditCylinder].[OwnerKeyGroupCode], [auditCylinder].[OwnerKeyKCommonUpdateKey], [auditCylinder].[EndpointType], 
	[auditCylinder].[BuildingID], [auditCylinder].[BuildingName], [auditCylinder].[PDMASerial], 
	[auditCylinder].[Client], [auditCylinder].[Source], [auditCylinder].[Side], [auditCylinder].[OwnerCylinderCode]
from auditTrailCylinders auditCylinder
join #offlineUsers offlineUsers on auditCylinder.OfflineUser = offlineUsers.OfflineUser
where
((auditCylinder.OfflineUser = offlineUsers.OfflineUser))
				
order by 
	case when (@EventDateOrder = 0) then auditCylinder.EventDate end desc,
	case when (@EventDateOrder = 1) then auditCylinder.EventDate end asc
	
return 0;").ExecuteQuery();
        }
    }

    /// <summary>
    /// For each key code listed in aesWallPDKeys, changes remote PDs of type NFC to RemoteDC and
    /// leaves all other types unchanged.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2095, Description: "Set the WallPD type if it was imported from an A2B")]
    public class DBUpdate_2095 : DBUpdateBase
    {
        public DBUpdate_2095()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // First get all wall pd keys
            List<int> wallPDKeysCode = new List<int>();

            // Every key code is read up front. The loops below only start new queries after this
            // reader is closed.
            IDatabaseRows wallPDKeys = connection.CreateQuery("select KeyCode from aesWallPDKeys;").ExecuteQuery();

            // The row count is taken once and bounds the read loop. The second outer loop uses the
            // same count, because the list holds one entry per row.
            int wallPDKeysCount = wallPDKeys.CountRows();

            for (int i = 0; i < wallPDKeysCount; i++)
            {
                // Read wall pd key code
                int wallPDKeyCode = wallPDKeys.GetInteger(0);

                wallPDKeysCode.Add(wallPDKeyCode);

                wallPDKeys.NextRow();
            }

            // Closing here means that only one result set is open on the connection while the
            // per-key queries run.
            wallPDKeys.Close();

            for (int i = 0; i < wallPDKeysCount; i++)
            {
                int keyToCheck = wallPDKeysCode[i];

                // A fresh indexer is created for each query. It is passed to ExecuteQuery and then
                // used by Read on that same result, so the two calls share its column mapping.
                RemotePDFieldIndexer remotePDFieldIndexer = new RemotePDFieldIndexer();

                // Selects all columns of every remote PD that has the current key code. A key code
                // with no rows gives an empty list and no updates.
                IDatabaseRows wallPD = connection.CreateQuery("select * from remotePDs where KeyCode = @KeyCode")
                    .AddParameter("KeyCode", DatabaseParameterFieldType.Integer, keyToCheck)
                    .ExecuteQuery(remotePDFieldIndexer);

                int wallPDCount = wallPD.CountRows();

                List<RemotePD> wallPDsToUpdateDBType = new List<RemotePD>();

                for (int j = 0; j < wallPDCount; j++)
                {
                    RemotePD remotePD = remotePDFieldIndexer.Read(wallPD);

                    wallPDsToUpdateDBType.Add(remotePD);

                    wallPD.NextRow();
                }

                // The reader is closed before the update loop, so the per-row updates run with no
                // open result set on the connection.
                wallPD.Close();

                for (int j = 0; j < wallPDCount; j++)
                {
                    // only update those that are NFC
                    if (wallPDsToUpdateDBType[j].Type == RemotePDType.NFC)
                    {
                        // update only type
                        int updated = connection.CreateQuery(@"update remotePDs set Type = @Type where KeyCode = @KeyCode and ID = @ID")
                            .AddParameter("Type", DatabaseParameterFieldType.Byte, (int)RemotePDType.RemoteDC)
                            .AddParameter("KeyCode", DatabaseParameterFieldType.Integer, keyToCheck)
                            .AddParameter("ID", DatabaseParameterFieldType.String, wallPDsToUpdateDBType[j].ID)
                        .Execute();

                        // Exactly one row must change for each NFC entry. Any other count throws,
                        // which ends Execute while the remaining keys are still unprocessed.
                        if (updated != 1)
                        {
                            throw new Exception("Unable to update WallPD type after an A2B");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds five nullable network columns to remotePDs, each defaulting to null. The 15-character
    /// limit fits the longest dotted IPv4 text, 255.255.255.255.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2096, Description: "Add new fields UseStaticIP, IPAddress, SubnetMask, Gateway and DNS to the Remote PDs")]
    public class DBUpdate_2096 : DBUpdateBase
    {
        public DBUpdate_2096()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"alter table remotePDs
add [UseStaticIP] tinyint default NULL;

alter table remotePDs
add [IPAddress] nvarchar(15) default NULL;

alter table remotePDs
add [SubnetMask] nvarchar(15) default NULL;

alter table remotePDs
add [Gateway] nvarchar(15) default NULL;

alter table remotePDs
add [DNS] nvarchar(15) default NULL;").Execute();
        }
    }

    /// <summary>
    /// Replaces CreateRemotePD and UpdateRemotePD again. The parameter lists from 2089 are extended
    /// with the five network fields.
    /// </summary>
    [DBUpdateInformation(DBUpdateNumberNeeded: 2097, Description: "Change Stored Procedure [remotePDs].[CreateRemotePD] and [remotePDs].[UpdateRemotePD] to handle UseStaticIP, IPAddress, SubnetMask, Gateway and DNS")]
    public class DBUpdate_2097 : DBUpdateBase
    {
        public DBUpdate_2097()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The insert now takes seventeen parameters, none with a default value, so callers
            // must pass UseStaticIP, IPAddress, SubnetMask, Gateway and DNS. The column list and
            // the values list keep the same positional order.
            connection.CreateQuery(@"create or alter procedure [remotePDs].[CreateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000),
	@WallPDCertificateExpirationDate datetime null,
	@UseStaticIP tinyint,
	@IPAddress nvarchar(15),
	@SubnetMask nvarchar(15),
	@Gateway nvarchar(15),
	@DNS nvarchar(15)
)
as

insert into [remotePDs] ([ID], [Type], [Name], [Model], [Description], [Serial], [Bluetooth], [BatteryTypeInstalled], [CPCPublicCertificate], [WallPDCertificate], [WallPDCertificatePrivate], [WallPDCertificateExpirationDate], [UseStaticIP], [IPAddress], [SubnetMask], [Gateway], [DNS])
values (@ID, @Type, @Name, @Model, @Description, @Serial, @Bluetooth, @BatteryTypeInstalled, @CPCPublicCertificate, @WallPDCertificate, @WallPDCertificatePrivate, @WallPDCertificateExpirationDate, @UseStaticIP, @IPAddress, @SubnetMask, @Gateway, @DNS);").Execute();

            // The update writes all seventeen fields except ID onto the row whose ID matches.
            // Passing null for a network field clears that field.
            connection.CreateQuery(@"create or alter procedure [remotePDs].[UpdateRemotePD]
(
	@ID nvarchar(450),
	@Type tinyint,
	@Name nvarchar(50),
	@Model tinyint,
	@Description nvarchar(255),
	@Serial nvarchar(50),
	@Bluetooth tinyint,
	@BatteryTypeInstalled tinyint,
	@CPCPublicCertificate nvarchar(4000),
	@WallPDCertificate nvarchar(4000),
	@WallPDCertificatePrivate nvarchar(4000),
	@WallPDCertificateExpirationDate datetime null,
	@UseStaticIP tinyint,
	@IPAddress nvarchar(15),
	@SubnetMask nvarchar(15),
	@Gateway nvarchar(15),
	@DNS nvarchar(15)
)
as

update [remotePDs] set [Type] = @Type, [Name] = @Name, [Model] = @Model, [Description] = @Description, [Serial] = @Serial, [Bluetooth] = @Bluetooth, [BatteryTypeInstalled] = @BatteryTypeInstalled, [CPCPublicCertificate] = @CPCPublicCertificate, [WallPDCertificate] = @WallPDCertificate, [WallPDCertificatePrivate] = @WallPDCertificatePrivate, [WallPDCertificateExpirationDate] = @WallPDCertificateExpirationDate, [UseStaticIP] = @UseStaticIP, [IPAddress] = @IPAddress, [SubnetMask] = @SubnetMask, [Gateway] = @Gateway, [DNS] = @DNS
where [ID] = @ID;").Execute();
        }
    }
}

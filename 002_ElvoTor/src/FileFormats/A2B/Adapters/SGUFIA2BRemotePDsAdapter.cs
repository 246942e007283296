/*
 * Creates the system's remote PDs from the imported SGUFI records. Before any record is written,
 * Save checks the total against the license maximum and refuses the whole batch if it is exceeded.
 * Each record is then validated, mapped field by field into a RemotePD, inserted through the
 * remote PD transceiver and logged as a business migration entry. Along the way it raises the
 * shared highest-remote-PD-ID value and the imported counters on the adapter context. Firmware is
 * resolved through two chained lookups, first electronic product and then firmware.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Types.Miscellaneous;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using System;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using System.Windows;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Copies imported remote PD records into new RemotePD entities, one at a time and in list
    /// order.
    /// </summary>
    public class SGUFIA2BRemotePDsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BRemotePDsAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        // Save remote PDs imported to the database
        public void Save()
        {
            // We get the license manager
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // Information to import
            int numberOfRemotePDs = AdapterContext.ImportedData.RemotePDs.Count;
            // The limit is checked once for the whole list, before the progress bar starts, so an
            // oversized import inserts nothing.
            if (numberOfRemotePDs > licenseManager.GetMaxAvailableWPD())
            {
                LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                // The exception is logged first and then thrown as a new instance, ending Save
                // before the loop starts.
                throw new RemotePDsImportingMaximumPerSystemReachedException();
            }

            // The progress bar runs from 0 to numberOfRemotePDs and each item advances it by one,
            // reporting i + 1.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numberOfRemotePDs, 0);
            for (int i = 0; i < numberOfRemotePDs; i++)
            {
                // The task may be cancelled
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                // We update the progress
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numberOfRemotePDs, (i + 1));

                // We retrieve the information of the current remote PD
                var currentRemotePD = AdapterContext.ImportedData.RemotePDs[i];

                // We create the remote PD
                RemotePD newRemotePD = new RemotePD();
                // Every created PD belongs to the system being imported into.
                newRemotePD.IDSystem = AdapterContext.IDSystem;

                // Identifier
                if (currentRemotePD.PID <= 0)
                {
                    // A PID of zero or below aborts the import at this record. Any PDs already
                    // inserted in earlier iterations are not removed here.
                    LogManager.LogException(new RemotePDsImportingInvalidDataException(currentRemotePD.PID.ToString(), UIMessages.InvalidRemotePDID, currentRemotePD.PID.ToString()));
                    throw new RemotePDsImportingInvalidDataException(currentRemotePD.PID.ToString(), UIMessages.InvalidRemotePDID, currentRemotePD.PID.ToString());
                }
                // The imported PID is reused unchanged as the new entity ID.
                newRemotePD.ID = currentRemotePD.PID;
                // This keeps a running maximum of imported IDs. For PIDs 5, 12 and 7 in that
                // order, the value rises to 12 and stays there, unless it already held a larger
                // value.
                AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD = Math.Max(AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD, newRemotePD.ID);
                // The SGUFI IDPD is kept as text in IDExternal.
                newRemotePD.IDExternal = currentRemotePD.IDPD.ToString();

                // Name
                newRemotePD.Name = GetString(currentRemotePD.PDName, DataModelSizes.RemotePDs.Name);

                // Marking
                newRemotePD.Marking = GetString(currentRemotePD.PDMark, DataModelSizes.RemotePDs.Marking);

                // Type
                newRemotePD.Type = ConvertSGUFIDeviceTypeToInternalRemotePDType(currentRemotePD.PDType);

                // MAC
                newRemotePD.MACAddress = GetString(currentRemotePD.MAC, DataModelSizes.RemotePDs.MACAddress);

                // URef group and urefuid
                newRemotePD.CLIQGroup = currentRemotePD.RefGroup;
                // The group and UID are copied unchanged. Together with the system number and the
                // type code, they identify the PD in the business log entry below.
                newRemotePD.CLIQUID = currentRemotePD.RefUID;

                // LSB Firmware Version
                int ektronikProdIDForFirmware = 0;
                ektronikProdIDForFirmware = currentRemotePD.PIDElecProduct;
                // A zero product ID falls back to the hardware product ID. If both are 0, the
                // lookup below is skipped.
                if (ektronikProdIDForFirmware == 0)
                {
                    ektronikProdIDForFirmware = currentRemotePD.PIDElecProductHW;
                }
                // This is filled from the electronic product's PIDFirmware when that product is
                // found.
                int firmwareid=0;
                // This default version stays in place when both product IDs are 0. It also stays
                // when the electronic product cannot be found.
                newRemotePD.FirmwareVersion = new FirmwareVersion();

                // This if has no braces, so the else further down belongs to the product lookup
                // and not to this test.
                if (ektronikProdIDForFirmware > 0)//Avoid 0          
                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(ektronikProdIDForFirmware, out var ep))
                    {
                        firmwareid = ep.PIDFirmware;
                        // The firmware key comes from the electronic product record, so the
                        // version depends on both lookups succeeding.
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareid, out var fw))
                        {
                            newRemotePD.FirmwareVersion = new FirmwareVersion(fw.MajorVersion, fw.MinorVersion,fw.VersionStamp);
                        }
                        else
                        {
                            // The product was found but its firmware was not, so the version is
                            // set explicitly to 0.0.0.
                            newRemotePD.FirmwareVersion = new FirmwareVersion(0, 0, 0);
                            ///this value do not exist in database, we assign 0
                        }
                    }
                    else
                    {
                        // SkipElement records an import issue for a product ID that is not in the
                        // lookup. Execution continues, and the PD is still inserted below with the
                        // default firmware version.
                        SkipElement(FileFormatsImportIssueElementType.RemotePD, newRemotePD.Marking, newRemotePD.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["SGUFIAdapter_SaveWallPDs_LogIssue_2"], ektronikProdIDForFirmware.ToString());
                    }

                // Hostname
                newRemotePD.Hostname = GetString(currentRemotePD.PDLabel, DataModelSizes.RemotePDs.Hostname);

                // Status
                newRemotePD.Status = RemotePDStatus.Active;
                // Other parameters will be defined when the wall PD is first updated

                // We insert it
                ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(newRemotePD);

                // We log the import operation
                AdapterContext.ImportedRemotePDs++;
                // A business log entry is written per PD, recording the SystemNr and an ID bundle
                // of the AA code, the type's F code, the CLIQ group and the UID.
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, UIMessages.WallPD,
                                                                         Managers.Logs.Types.LogBusinessEntityType.RemotePD, new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(ConvertInternalRemotePDTypeToCLIQAPIFCodeType(newRemotePD.Type)).ToLogBusiness(), newRemotePD.CLIQGroup, newRemotePD.CLIQUID),
                                                                         Managers.Logs.Types.LogBusinessAction.MigrateSystem));

                // We are contributing to the summary
                AdapterContext.Issues.ImportedCount++;
            }
        }

        /// <summary>
        /// Convert a SGUFI device type to an internal remote PD type
        /// </summary>
        private RemotePDType ConvertSGUFIDeviceTypeToInternalRemotePDType(short sgufiType)
        {
            // SGUFI type 2 becomes a wall PD and 3 becomes a mobile PD. Any other value gives
            // RemotePDType.None and is still imported.
            switch (sgufiType)
            {
                case 2:
                    return RemotePDType.WallPD;
                case 3:
                    return RemotePDType.MobilePD;
                default:
                    return RemotePDType.None;
            }
        }

        /// <summary>
        /// Convert an internal remote PD type into a CLIQApi type
        /// </summary>
        private CLIQAPIFCode ConvertInternalRemotePDTypeToCLIQAPIFCodeType(RemotePDType intefCode)
        {
            // The reverse mapping for logging: WallPD and MobilePD map to their CLIQ API F codes,
            // and None or any other type maps to Unknown.
            switch (intefCode)
            {
                case RemotePDType.WallPD:
                    return CLIQAPIFCode.WallPD;
                case RemotePDType.MobilePD:
                    return CLIQAPIFCode.MobilePD;
                default:
                    return CLIQAPIFCode.Unknown;
            }
        }
    }
}

/*
 * Imports remote PD entries from a parsed XML locking-system file into the data model. Save
 * creates every entry fresh, while Update merges entries with records already stored for the
 * system. Both walk the active list and then the unprogrammed list as one index range, checking
 * for cancellation and advancing the progress bar per element. Each element's ID string is split
 * on '_' into three parts, which the private helpers read for type, CLIQ group, UID and external
 * ID. Elements whose type resolves to None are recorded as issues and skipped; the others are
 * written through the remote PD transceiver, logged as business events and counted in the shared
 * issue report.
 */
using System;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.RemotePDs;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters
{
    public class XMLRemotePDsAdapter : XMLAdapterBase
    {
        #region Constructor

        public XMLRemotePDsAdapter(XMLAdapterContext context) : base(context)
        {
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Creates one remote PD per imported element, with IDs taken from the loop position. The
        /// whole batch is refused first if the combined count exceeds the licensed maximum.
        /// AdapterContext.MaxIDRemotePDUsed is raised once per element, and the system counters
        /// adapter turns it into the next free ID.
        /// </summary>
        public void Save()
        {
            var licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            int importActiveCount = AdapterContext.Data.RemotePDs.Count;
            int importLostCount = AdapterContext.Data.UnprogrammedElements.RemotePDs.Count;
            int totalElementCount = importActiveCount + importLostCount;
            // The limit covers active and unprogrammed entries together. With 8 active, 3
            // unprogrammed and a licence maximum of 10, the total of 11 exceeds 10, so nothing is
            // saved. The exception is logged, then a new instance is thrown.
            if (totalElementCount > licenseManager.GetMaxAvailableWPD())
            {
                LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                throw new RemotePDsImportingMaximumPerSystemReachedException();
            }

            // Progress bar
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                importActiveCount + importLostCount, 0);

            for (int i = 0; i < totalElementCount; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                    importActiveCount + importLostCount, i + 1);

                XMLRemotePD element;
                // Indices below importActiveCount read the active list; the rest are shifted into
                // the unprogrammed list, so with 4 active entries, i = 5 reads unprogrammed entry
                // 1.
                if (i < importActiveCount)
                {
                    element = AdapterContext.Data.RemotePDs[i];
                }
                else
                {
                    element = AdapterContext.Data.UnprogrammedElements.RemotePDs[i - importActiveCount];
                }
                var newRPD = new ElvoTor.DataModel.RemotePD();
                newRPD.IDSystem = AdapterContext.IDSystem;
                // The ID follows the loop position, and the counter on the next line is raised
                // before the type check. If element 2 of 3 is skipped, the saved ones get IDs 1
                // and 3, and MaxIDRemotePDUsed still grows by 3.
                newRPD.ID = i + 1;
                AdapterContext.MaxIDRemotePDUsed++;
                newRPD.IDExternal = GetRPDIDExternal(element);
                newRPD.Name = GetString(element.Name, DataModelSizes.RemotePDs.Name);
                newRPD.Marking = GetString(element.Marking, DataModelSizes.RemotePDs.Marking);
                newRPD.Type = GetRPDType(element);
                // None means the ID did not split into three parts or its prefix was neither 38
                // nor 39. Such an element is reported as a wrong PD type value and is neither
                // saved nor counted.
                if (newRPD.Type == RemotePDType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.RemotePD, element.Marking,
                        element.ID.ToString(),
                        FileFormatsImportIssueReason.WrongValue, LanguageManager["PDType"], "None");
                    continue;
                }
                newRPD.CLIQGroup = GetRPDCLIQGroup(element);
                newRPD.CLIQUID = GetRPDCLIQUID(element);
                newRPD.MACAddress = GetRPDMACAddress(element);
                newRPD.FirmwareVersion = GetRPDFirmwareVersion(element);
                newRPD.Hostname = GetString(element.Hostname, DataModelSizes.RemotePDs.Hostname);
                // Version takes the element's Generation value unchanged, and every saved entry
                // starts Active, whichever list it came from.
                newRPD.Version = element.Generation;
                newRPD.Status = RemotePDStatus.Active;

                //The remote PD is saved
                ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(newRPD);
                var logManager = ServiceLocator.Current.GetService<ILogManager>();

                // The business log identifies the device by company code, MKS name, a function
                // code derived from the PD type, CLIQ group and UID, with action Import.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, "CDataImportLockingSystem", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(GetRPDCLIQAPIType(newRPD.Type)).ToLogBusiness(), newRPD.CLIQGroup, newRPD.CLIQUID), LogBusinessAction.Import));

                // Only elements that reached the create call are counted as imported.
                AdapterContext.Issues.ImportedCount++;
            }
        }

        /// <summary>
        /// Matches each element to a stored remote PD by the external ID inside its ID string.
        /// Unmatched elements become new records with IDs from the system counter service. Matched
        /// records keep most stored values and only fill fields that are empty or not positive,
        /// while type and firmware version are overwritten every time.
        /// </summary>
        public void Update()
        {
            //services for updating RPD:
            var systemCounterService = ServiceLocator.Current.GetService<ISystemCountersService>();
            var RPDService = ServiceLocator.Current.GetService<IRemotePDsService>();
            var licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // Set the first time a new element draws an ID and never cleared, so counters are
            // persisted after that element and after every later one in the loop.
            bool systemCountersUpdateRegistered = false;

            // Progress bar
            int importActiveCount = AdapterContext.Data.RemotePDs.Count;
            int importLostCount = AdapterContext.Data.UnprogrammedElements.RemotePDs.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                importActiveCount + importLostCount, 0);

            for (int i = 0; i < importActiveCount + importLostCount; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                    importActiveCount + importLostCount, i + 1);

                XMLRemotePD element;
                if (i < importActiveCount)
                {
                    element = AdapterContext.Data.RemotePDs[i];
                }
                else
                {
                    element = AdapterContext.Data.UnprogrammedElements.RemotePDs[i - importActiveCount];
                }

                bool isNew = false;
                ElvoTor.DataModel.RemotePD existingRPD = GetRPD(element.ID);

                if (existingRPD == null)
                {
                    // The remote PD doesn't exist, so a new one will be created
                    existingRPD = new ElvoTor.DataModel.RemotePD();
                    isNew = true;
                }

                // RPD lock a new slot, the number of locked slots is checked, if the limit is exceeded, and exception is thrown
                if (isNew)
                {
                    // Only new elements are checked. The import stops once the number of active
                    // remote PDs stored for the system equals the licence maximum, and elements
                    // processed before that point remain saved.
                    if (RPDService.GetActiveRemotePDsBySystem(AdapterContext.IDSystem).Count ==
                        licenseManager.GetMaxAvailableWPD())
                    {
                        LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                        throw new RemotePDsImportingMaximumPerSystemReachedException();
                    }
                }

                if (isNew)
                {
                    existingRPD.IDSystem = AdapterContext.IDSystem;
                }

                if (isNew)
                {
                    // The ID is drawn before the type check below, so a new element skipped there
                    // has already taken a counter value.
                    existingRPD.ID = systemCounterService.GetNextIDRemotePD(AdapterContext.IDSystem);
                    systemCountersUpdateRegistered = true;
                }

                if (isNew)
                {
                    existingRPD.IDExternal = GetRPDIDExternal(element);
                }

                // Name, marking and hostname from the file only fill fields that are empty in the
                // stored record, so values already there are kept.
                if (IsEmptyField(existingRPD.Name))
                {
                    existingRPD.Name = GetString(element.Name, DataModelSizes.RemotePDs.Name);
                }

                if (IsEmptyField(existingRPD.Marking))
                {
                    existingRPD.Marking = GetString(element.Marking, DataModelSizes.RemotePDs.Marking);
                }

                // Type is recomputed from the file for existing records too, so a stored PD whose
                // incoming ID has a bad prefix is skipped rather than updated.
                existingRPD.Type = GetRPDType(element);
                if (existingRPD.Type == RemotePDType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.RemotePD, element.Marking,
                        element.ID.ToString(),
                        FileFormatsImportIssueReason.WrongValue, LanguageManager["PDType"], "None");
                    continue;
                }

                // Group and UID are refilled for stored records only when they hold zero or a
                // negative number.
                if (isNew || existingRPD.CLIQGroup <= 0)
                {
                    existingRPD.CLIQGroup = GetRPDCLIQGroup(element);
                }

                if (isNew || existingRPD.CLIQUID <= 0)
                {
                    existingRPD.CLIQUID = GetRPDCLIQUID(element);
                }

                if (isNew)
                {
                    existingRPD.MACAddress = GetRPDMACAddress(element);
                }

                // Firmware version always comes from the file, for new and existing records alike.
                existingRPD.FirmwareVersion = GetRPDFirmwareVersion(element);

                if (IsEmptyField(existingRPD.Hostname))
                {
                    existingRPD.Hostname = GetString(element.Hostname, DataModelSizes.RemotePDs.Hostname);
                }

                if (isNew)
                {

                    existingRPD.Version = element.Generation;
                }

                if (isNew)
                {
                    existingRPD.Status = RemotePDStatus.Active;
                }

                //The remote PD is saved
                if (systemCountersUpdateRegistered)
                {
                    systemCounterService.UpdateSystemCounters();
                }

                // New records are created and existing ones updated. Both paths log a business
                // event, but only new ones count toward ImportedCount.
                if (isNew)
                {
                    ServiceLocator.Current.GetService<IRemotePDsTransceiver>()
                        .CreateRemotePD(existingRPD);
                }
                else
                {
                    ServiceLocator.Current.GetService<IRemotePDsTransceiver>()
                        .UpdateRemotePD(existingRPD);
                }

                var logManager = ServiceLocator.Current.GetService<ILogManager>();

                if (isNew)
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, "CDataImportLockingSystem", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(GetRPDCLIQAPIType(existingRPD.Type)).ToLogBusiness(), existingRPD.CLIQGroup, existingRPD.CLIQUID), LogBusinessAction.ImportExtension));
                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, "CDataImportLockingSystem", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(GetRPDCLIQAPIType(existingRPD.Type)).ToLogBusiness(), existingRPD.CLIQGroup, existingRPD.CLIQUID), LogBusinessAction.UpdateExtension));
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the middle part of an ID such as "38_12_345", here "12", or an empty string when
        /// the ID does not have exactly three parts.
        /// </summary>
        private string GetRPDIDExternal(XMLRemotePD newRemotePD)
        {
            string[] splittedID = newRemotePD.ID.Split('_');
            if (splittedID.Length != 3)
            {
                // Error on the RPD ID
                return "";
            }

            return splittedID[1];
        }

        private RemotePDType GetRPDType(XMLRemotePD newRemotePD)
        {
            string[] splittedID = newRemotePD.ID.Split('_');
            if (splittedID.Length != 3)
            {
                // Error on the RPD ID
                return RemotePDType.None;
            }

            // int.Parse throws on a non-numeric first part, so only a wrong part count maps to
            // None through the check above.
            int prefix = int.Parse(splittedID[0]);

            switch (prefix)
            {
                //Wall pd initial type
                case 38:
                    return RemotePDType.WallPD;
                //Mobile pd type
                case 39:
                    return RemotePDType.MobilePD;
                //None
                default:
                    return RemotePDType.None;
            }
        }

        /// <summary>
        /// For "38_12_345" this returns 12, the same middle part that GetRPDIDExternal returns as
        /// text. It returns 0 when the ID lacks three parts, and int.Parse throws if the part is
        /// not an integer.
        /// </summary>
        private int GetRPDCLIQGroup(XMLRemotePD newRemotePD)
        {
            string[] splittedID = newRemotePD.ID.Split('_');
            if (splittedID.Length != 3)
            {
                // Error on the RPD ID
                return 0;
            }

            return int.Parse(splittedID[1]);
        }

        /// <summary>
        /// Reads the third part as the UID, so "38_12_345" gives 345, with the same zero and parse
        /// rules as the group.
        /// </summary>
        private int GetRPDCLIQUID(XMLRemotePD newRemotePD)
        {
            string[] splittedID = newRemotePD.ID.Split('_');
            if (splittedID.Length != 3)
            {
                // Error on the RPD ID
                return 0;
            }

            return int.Parse(splittedID[2]);
        }

        /// <summary>
        /// Null yields an empty string. Otherwise colons are stripped, so "AA:BB:CC:DD:EE:FF"
        /// becomes "AABBCCDDEEFF" before GetString applies the MAC size limit.
        /// </summary>
        private string GetRPDMACAddress(XMLRemotePD newRemotePD)
        {
            if (newRemotePD.MacAddress == null)
            {
                return "";
            }
            string convertedMac = newRemotePD.MacAddress.Replace(":", "");
            return GetString(convertedMac, DataModelSizes.RemotePDs.MACAddress);
        }

        /// <summary>
        /// Copies major, minor and stamp from the element's Firmware section.
        /// </summary>
        private FirmwareVersion GetRPDFirmwareVersion(XMLRemotePD newRemotePD)
        {
            return new FirmwareVersion(newRemotePD.Firmware.Major, newRemotePD.Firmware.Minor, newRemotePD.Firmware.Stamp);
        }

        /// <summary>
        /// Maps the data model type to the CLIQ API function code used in business logs; anything
        /// other than WallPD or MobilePD maps to Unknown.
        /// </summary>
        private CLIQAPIFCode GetRPDCLIQAPIType(RemotePDType type)
        {
            switch (type)
            {
                case RemotePDType.WallPD:
                    return CLIQAPIFCode.WallPD;
                case RemotePDType.MobilePD:
                    return CLIQAPIFCode.MobilePD;
                default:
                    return CLIQAPIFCode.Unknown;
            }
        }

        /// <summary>
        /// Looks up the stored remote PD for this system by the middle part of the ID. It returns
        /// null when the ID lacks three parts, which Update then treats as a new element.
        /// </summary>
        private ElvoTor.DataModel.RemotePD GetRPD(string IDRpd)
        {
            string[] splittedID = IDRpd.Split('_');
            if (splittedID.Length != 3)
            {
                // Error on the RPD ID
                return null;
            }

            string IDExternal = splittedID[1];

            return ServiceLocator.Current.GetService<IRemotePDsService>().GetRemotePDByExternalID(AdapterContext.IDSystem, IDExternal);
        }

        /// <summary>
        /// Records a skipped element in the shared issue list with its marking, identity, reason,
        /// field name and offending value.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string marking,
            string elementIdentity, FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            AdapterContext.Issues.Issues.Add(
                new FileFormatsImportIssue(elementType, marking, elementIdentity, reason, fieldName, value));
        }
        #endregion
    }
}

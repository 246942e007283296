#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.CustomExceptions.KeyGroups;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

#endregion Using Directives

namespace ElvoTor.FileFormats.XML.Adapters
{
    public class XMLKeyGroupsAdapter : XMLAdapterBase
    {
        #region Private Methods

        /// <summary>
        /// Maps the file's device type to the CLIQ function code. Any device type other than NK or
        /// TK falls through to None, and both Save and Update stop the import when they get None.
        /// </summary>
        private CLIQAPIFCode GetFCode(XMLKeyGroup xmlKeyGroup)
        {
            switch (xmlKeyGroup.DeviceType)
            {
                case XMLKeyDeviceType.NK:
                    return CLIQAPIFCode.NormalKey;

                case XMLKeyDeviceType.TK:
                    return CLIQAPIFCode.DynamicKey;
            }

            return CLIQAPIFCode.None;
        }

        /// <summary>
        /// Gets the total number of key groups registered in the given key system
        /// </summary>
        /// <param name="idSystem">The ID of the key system to retrieve the number
        /// of key groups from</param>
        /// <returns>The total number of key groups registered in the given key system</returns>
        private int GetKeyGroupsQtyInSystem(int idSystem)
        {
            // Counts what the key groups service returns for the system, so the figure reflects
            // the database at the moment of the call.
            return ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsBySystem(idSystem).Count;
        }

        /// <summary>
        /// Gets a key group from the given external ID
        /// </summary>
        /// <param name="externalID">The external ID to get the key group from</param>
        /// <returns>The key group for the given external ID</returns>
        private KeyGroup GetKeyGroupByExternalID(string externalID)
        {
            // The lookup is scoped to the current system, so the same external ID in another
            // system never matches.
            return ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByExternalID(AdapterContext.IDSystem, externalID);
        }

        #endregion

        #region Constructors

        public XMLKeyGroupsAdapter(XMLAdapterContext context) : base(context)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates every key group in the file from scratch. Programmed groups are processed first,
        /// then the unprogrammed ones, in one loop. The key cuttings must already have been
        /// imported, because each group resolves its key line through ImportedKeyLines. The first
        /// group that fails validation throws, and groups created before it stay created.
        /// </summary>
        public void Save()
        {
            int totalKeyGroupsCount        = AdapterContext.Data.KeyGroups.Count;
            int totalUnprogramKeyGroupsCount = AdapterContext.Data.UnprogrammedElements.KeyGroups.Count;

            // This index advances only for groups actually created, so skipped cylinder groups
            // leave no gaps. With five entries of which the second is a cylinder group, the IDs
            // are 1, 2, 3, 4.
            int keyGroupsSortIndex = 0;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                totalKeyGroupsCount + totalUnprogramKeyGroupsCount, 0);

            // The loop index runs over both lists back to back. With 3 programmed and 2
            // unprogrammed groups, idx 0..2 reads KeyGroups and idx 3..4 reads
            // UnprogrammedElements.KeyGroups[0..1].
            for (int idx = 0; idx < totalKeyGroupsCount + totalUnprogramKeyGroupsCount; idx++)
            {
                // This is called at the start of every item, so a cancel takes effect between
                // items. Items saved before the cancel are not rolled back here.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                // Progress is idx + 1 out of the combined total, so the bar reaches the end even
                // when cylinder groups are skipped.
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                    totalKeyGroupsCount + totalUnprogramKeyGroupsCount, idx + 1);

                XMLKeyGroup xmlKeyGroup;

                if (idx < totalKeyGroupsCount)
                {
                    xmlKeyGroup    = AdapterContext.Data.KeyGroups[idx];
                }
                else
                {
                    xmlKeyGroup    = AdapterContext.Data.UnprogrammedElements.KeyGroups[idx - totalKeyGroupsCount];
                }

                // Any ID that contains either cylinder system code counts as a cylinder group,
                // wherever the code appears in the ID. A duplicate ID here makes Dictionary.Add
                // throw.
                if (xmlKeyGroup.ID.IndexOf(global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CCylinderSystemCode) != -1 ||
                    xmlKeyGroup.ID.IndexOf(global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CylinderSystemCode) != -1)
                {
                    //This is an internal key group for a cylinder, it will not be imported
                    //to the database, but might be used in an UnprogramKeyGroup section, we
                    //need to store the data for the future
                    AdapterContext.DataLookups.CKeyGroups.Add(xmlKeyGroup.ID, xmlKeyGroup);

                    //And we will skip the rest of this iteration
                    continue;
                }

                var keyGroup = new KeyGroup();

                keyGroup.IDSystem   = AdapterContext.IDSystem;
                // The ID is 1-based, and the same value is reused as GroupPosition below.
                keyGroup.ID         = keyGroupsSortIndex + 1;
                keyGroup.IDExternal = xmlKeyGroup.ID;

                string keyCuttingRef = xmlKeyGroup.KeyCuttingReference.Ref;

                // A key cutting reference that was not imported, including a cylinder cutting
                // skipped by the key cuttings adapter, aborts the whole import.
                if (!AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(keyCuttingRef, out var keyLine))
                {
                    LogManager.LogException(new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                        global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_KeyCuttingReference,
                        xmlKeyGroup.KeyCuttingReference.Ref));

                    throw new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                        global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_KeyCuttingReference,
                        xmlKeyGroup.KeyCuttingReference.Ref);
                }

                keyGroup.IDKeyLine = keyLine.ID;

                // The name is passed through GetString with the model's maximum length for key
                // group names.
                keyGroup.Name  = GetString(xmlKeyGroup.Name, DataModelSizes.KeyGroups.Name);
                keyGroup.Notes = "";
                keyGroup.CLIQGroup = xmlKeyGroup.GR;
                // A GR of 65535 is stored as group 0.
                if (keyGroup.CLIQGroup == 65535)
                {
                    keyGroup.CLIQGroup = 0;
                }
                keyGroup.CLIQFCode = GetFCode(xmlKeyGroup);

                if (keyGroup.CLIQFCode == CLIQAPIFCode.None)
                {
                    //If we are importing a KeyGroup with FCode == None, the import will stop,
                    //there is a bug where we are importing master keys with this kind of KeyGroups,
                    //for that reason we preventivaly will stop this import process since it is
                    //presumed to be harmful for the system.
                    throw new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                        global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_DeviceType,
                        xmlKeyGroup.DeviceType
                        .ToString());
                }

                // Every group starts as None; FuturePlanned in the file is the only thing that
                // turns it into Planned.
                keyGroup.Status = KeyStatus.None;

                if (xmlKeyGroup.FuturePlanned)
                {
                    keyGroup.Status = KeyStatus.Planned;
                }

                keyGroup.GroupSIDWrong    = xmlKeyGroup.BrokenSID;
                keyGroup.GroupPosition    = keyGroup.ID;

                // The group is added to the lookup before it is created, so a failing
                // CreateKeyGroup still leaves it in ImportedKeyGroups. A duplicate external ID
                // throws at this point.
                AdapterContext.DataLookups.ImportedKeyGroups.Add(keyGroup.IDExternal, keyGroup);

                ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().CreateKeyGroup(keyGroup);

                keyGroupsSortIndex++;

                //Even if we are saving, we need to store the qty zero, so when the key groups are
                //being updated, we have this info every group, then, when we update the masters,
                //we need to update the qty too, so they are consistent
                AdapterContext.DataLookups.KeyGroupElectronicKeysQty.Add(keyGroup.ID, 0);
                // The indexer with ++ requires that the key cuttings adapter has already seeded
                // this key line with 0. Otherwise it throws KeyNotFoundException.
                AdapterContext.DataLookups.KeyLineKeyGroupsQty[keyLine.ID]++;

                // Only created groups count. Skipped cylinder groups do not add to ImportedCount.
                ++AdapterContext.Issues.ImportedCount;

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, xmlKeyGroup.SectionTag,
                    LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                    AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(), keyGroup.CLIQGroup, 0),
                    LogBusinessAction.Import));
            }
        }

        /// <summary>
        /// Extends an existing system. A group whose external ID is already in this system is
        /// updated in place, and any other group is created. The key cuttings Update must have run
        /// first so ImportedKeyLines and KeyLineKeyGroupsQty are populated.
        /// </summary>
        public void Update()
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            var keyGroupRegisteredInDB = new List<KeyGroup>(ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().GetKeyGroupsBySystem(AdapterContext.IDSystem));

            int totalKeyGroupsCount        = AdapterContext.Data.KeyGroups.Count;
            int totalUnprogramKeyGroupsCount = AdapterContext.Data.UnprogrammedElements.KeyGroups.Count;
            int totalKeyGroupsQtyInSystem  = GetKeyGroupsQtyInSystem(AdapterContext.IDSystem);
            // New IDs start one above the highest existing ID. With existing IDs 1, 4 and 7, the
            // first new group gets 8. When the system has no key groups yet, the first new group gets 1.
            int currentMaxVisualKeyGroupID = keyGroupRegisteredInDB.Select(x => x.ID).DefaultIfEmpty(0).Max() + 1;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                totalKeyGroupsCount + totalUnprogramKeyGroupsCount, 0);

            for (int idx = 0; idx < totalKeyGroupsCount + totalUnprogramKeyGroupsCount; idx++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                    totalKeyGroupsCount + totalUnprogramKeyGroupsCount, idx + 1);

                XMLKeyGroup xmlKeyGroup;

                if (idx < totalKeyGroupsCount)
                {
                    xmlKeyGroup    = AdapterContext.Data.KeyGroups[idx];
                }
                else
                {
                    xmlKeyGroup    = AdapterContext.Data.UnprogrammedElements.KeyGroups[idx - totalKeyGroupsCount];
                }

                if (xmlKeyGroup.ID.IndexOf(global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CCylinderSystemCode) != -1 ||
                    xmlKeyGroup.ID.IndexOf(global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CylinderSystemCode) != -1)
                {
                    //This is an internal key group for a cylinder, it will not be imported
                    //to the database, but might be used in an UnprogramKeyGroup section, we
                    //need to store the data for the future
                    AdapterContext.DataLookups.CKeyGroups.Add(xmlKeyGroup.ID, xmlKeyGroup);

                    //And we will skip the rest of this iteration
                    continue;
                }

                var isNewKeyGroup = false;
                var keyGroupIsPlanned = false;

                // Matching is done only by external ID. A group in the file with a new ID is
                // always created, even when its content repeats an existing one.
                var keyGroup = GetKeyGroupByExternalID(xmlKeyGroup.ID);
                if (keyGroup == null)
                {
                    //or it doesn't exist, create a new key group
                    keyGroup = new KeyGroup();
                    isNewKeyGroup = true;
                }
                else
                {
                    // The Planned state is captured before any field is overwritten; it later
                    // decides whether Status is refreshed from the file.
                    keyGroupIsPlanned = keyGroup.Status == KeyStatus.Planned;
                }

                if (isNewKeyGroup)
                {
                    //Update only in new key groups "create"
                    keyGroup.IDSystem   = AdapterContext.IDSystem;
                }

                if (isNewKeyGroup)
                {
                    // The post-increment hands out consecutive IDs per created group: 8, 9, 10 and
                    // so on.
                    keyGroup.ID       = currentMaxVisualKeyGroupID++;
                }

                if (isNewKeyGroup)
                {
                    keyGroup.IDExternal = xmlKeyGroup.ID;
                }

                ILogManager logManager;
                // The key line is resolved only for new groups. Existing groups keep their stored
                // IDKeyLine even when the file points at a different cutting.
                if (isNewKeyGroup)
                {
                    string keyCuttingRef = xmlKeyGroup.KeyCuttingReference.Ref;

                    if (!AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(keyCuttingRef, out var keyLine))
                    {
                        LogManager.LogException(new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                            global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_KeyCuttingReference,
                            xmlKeyGroup.KeyCuttingReference.Ref));

                        throw new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                            global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_KeyCuttingReference,
                            xmlKeyGroup.KeyCuttingReference.Ref);
                    }

                    keyGroup.IDKeyLine = keyLine.ID;
                }

                // A name already in the database is kept. Only an empty name is filled from the
                // file.
                if(IsEmptyField(keyGroup.Name))
                    keyGroup.Name  = GetString(xmlKeyGroup.Name, DataModelSizes.KeyGroups.Name);
                if(isNewKeyGroup)
                    keyGroup.Notes = "";
                // An existing group takes GR from the file only when its stored group is 0 or
                // negative.
                if(isNewKeyGroup || keyGroup.CLIQGroup <= 0)
                    keyGroup.CLIQGroup = xmlKeyGroup.GR;
                // This also applies to existing groups, so a stored 65535 is rewritten to 0 here.
                if (keyGroup.CLIQGroup == 65535)
                {
                    keyGroup.CLIQGroup = 0;
                }
                // For existing groups, the function code is recomputed only when it is still None.
                // If the file's device type still maps to None, the import aborts.
                if (isNewKeyGroup || keyGroup.CLIQFCode == CLIQAPIFCode.None)
                {
                    keyGroup.CLIQFCode = GetFCode(xmlKeyGroup);

                    if (keyGroup.CLIQFCode == CLIQAPIFCode.None)
                    {
                        //If we are importing a KeyGroup with FCode == None, the import will stop,
                        //there is a bug where we are importing master keys with this kind of KeyGroups,
                        //for that reason we preventivaly will stop this import process since it is
                        //presumed to be harmful for the system.
                        LogManager.LogException(new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                            global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_DeviceType, xmlKeyGroup.DeviceType
                            .ToString()));

                        throw new KeyGroupsImportingInvalidDataException(xmlKeyGroup.ID,
                            global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Adapter_Field_DeviceType, xmlKeyGroup.DeviceType
                            .ToString());
                    }
                }

                // Existing groups that are not Planned keep their status. Planned ones are reset
                // from the file's FuturePlanned flag, so they can move back to None.
                if (isNewKeyGroup || keyGroupIsPlanned)
                {
                    //This field can come in no-setup import, we need to override it always if we have the new state
                    //or if we are in the initial state and the default should be override
                    keyGroup.Status = KeyStatus.None;

                    if (xmlKeyGroup.FuturePlanned)
                    {
                        keyGroup.Status = KeyStatus.Planned;
                    }
                }

                if (isNewKeyGroup)
                {
                    keyGroup.GroupSIDWrong = xmlKeyGroup.BrokenSID;
                }

                if (isNewKeyGroup)
                {
                    // When no stored group has a nonzero GroupPosition, the system has no
                    // ordering, and new groups keep the default position so they do not start one.
                    if (keyGroupRegisteredInDB.FindAll(x => x.GroupPosition != 0).Count > 0)
                    {
                        //There are elements with already calculated order
                        keyGroup.GroupPosition = keyGroup.ID;
                    }
                }

                // Both created and updated groups go into ImportedKeyGroups. Only created ones
                // also go into ExtendedKeyGroups.
                AdapterContext.DataLookups.ImportedKeyGroups.Add(keyGroup.IDExternal, keyGroup);

                if (isNewKeyGroup)
                {
                    AdapterContext.DataLookups.ExtendedKeyGroups.Add(keyGroup.IDExternal, keyGroup);
                }

                if (isNewKeyGroup)
                {
                    ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().CreateKeyGroup(keyGroup);
                }
                else
                {
                    ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().UpdateKeyGroup(keyGroup);
                }

                //Even if we are saving, we need to store the qty zero, so when the key groups are
                //being updated, we have this info every group, then, when we update the masters,
                //we need to update the qty too, so they are consistent
                AdapterContext.DataLookups.KeyGroupElectronicKeysQty.Add(keyGroup.ID, 0);
                // This uses the group's IDKeyLine, which for an existing group is the stored one.
                // That key line must have been seeded by the key cuttings Update, or the indexer
                // throws.
                AdapterContext.DataLookups.KeyLineKeyGroupsQty[keyGroup.IDKeyLine]++;

                logManager = ServiceLocator.Current.GetService<ILogManager>();

                if (isNewKeyGroup)
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, xmlKeyGroup.SectionTag,
                        LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                        AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(), keyGroup.CLIQGroup, 0),
                        LogBusinessAction.ImportExtension));
                }
                else
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, xmlKeyGroup.SectionTag,
                        LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                        AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(), keyGroup.CLIQGroup, 0),
                        LogBusinessAction.UpdateExtension));
                }

                // Only created groups raise the counters. Updated groups are logged but not
                // counted in ImportedCount.
                if (isNewKeyGroup)
                {
                    totalKeyGroupsQtyInSystem++;
                    ++AdapterContext.Issues.ImportedCount;
                }
            }
        }

        #endregion
    }
}

#region Using Directives

using System.Collections.Generic;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Keys;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.LogBusinessDataModel;

#endregion Using Directives

namespace ElvoTor.FileFormats.XML.Adapters
{
    public class XMLKeyCuttingsAdapter : XMLAdapterBase
    {
        #region Private Methods

        /// <summary>
        /// The lookup is scoped to the current system by external ID, and returns null when there
        /// is no match.
        /// </summary>
        private KeyLine GetKeyLineByExternalID(string externalID)
        {
            return ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLineByExternalID(AdapterContext.IDSystem,  externalID);
        }

        #endregion

        #region Constructors

        public XMLKeyCuttingsAdapter(XMLAdapterContext context) : base(context)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates every key cutting in the file as a new key line. It also seeds the per-line
        /// counters that the key group and master key adapters increment afterwards, so it must run
        /// before them.
        /// </summary>
        public void Save()
        {
            int totalKeyCuttingsCount = AdapterContext.Data.KeyCuttings.Count;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                totalKeyCuttingsCount, 0);

            for (int idx = 0; idx < totalKeyCuttingsCount; idx++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                    totalKeyCuttingsCount, idx + 1);

                XMLKeyCutting xmlKeyCutting = AdapterContext.Data.KeyCuttings[idx];

                // Cylinder cuttings are matched by exact name or exact ID. Because they are
                // skipped, no key line exists for them, and a key group that references one fails
                // its lookup.
                if (xmlKeyCutting.Name == global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CName ||
                    xmlKeyCutting.ID == global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CylinderSystemCode)
                {
                    //This is an internal key cutting for a cylinder, it will not be imported
                    //to the database
                    continue;
                }

                var keyLine = new KeyLine();
                keyLine.IDSystem   = AdapterContext.IDSystem;
                // The ID comes from the file position, not from a running count. A skipped entry
                // therefore leaves a gap: with the cylinder cutting at index 0, the first key line
                // gets ID 2.
                keyLine.ID         = idx + 1;
                // This follows the ID that was assigned, so it always holds the highest one.
                AdapterContext.MaxIDKeyLineUsed = keyLine.ID;
                //Label Keyline --> Key cutting
                keyLine.Name       = GetString(xmlKeyCutting.Name, DataModelSizes.KeyLines.Name);
                keyLine.Marking    = GetString(xmlKeyCutting.Marking, DataModelSizes.KeyLines.Marking);
                keyLine.AltMarking = "";
                keyLine.Notes      = "";
                keyLine.CreationMode = KeyCreationMode.Imported;
                keyLine.Status       = KeyStatus.None;
                keyLine.IDExternal = xmlKeyCutting.ID;
                // Each position equals the line's own ID, so the saved order follows the order in
                // the file.
                keyLine.LinePosition = keyLine.ID;

                // A duplicate external ID in the file makes this Add throw, and the lines created
                // before it remain in the database.
                AdapterContext.DataLookups.ImportedKeyLines.Add(keyLine.IDExternal, keyLine);
                AdapterContext.DataLookups.ImportedKeyLinesXML.Add(keyLine.IDExternal, xmlKeyCutting);

                ServiceLocator.Current.GetService<IKeyLinesTransceiver>().CreateKeyLine(keyLine);

                //Even if we are saving, we need to store the qty zero, so when the key groups are
                //being updated, we have this info every group, then, when we update the masters,
                //we need to update the qty, so they are consistent
                AdapterContext.DataLookups.KeyLineKeyGroupsQty.Add(keyLine.ID, 0);

                //Even if we are saving, we need to store the qty zero, so when the master keys are
                //being updated, we have this info every key line, since there can be more than one
                //master key per key line, we need this info to then, when we update the master keys,
                //update the total count too, so they are consistent
                AdapterContext.DataLookups.KeyLineMechanicalKeysQty.Add(keyLine.ID, 0);

                //One more imported
                ++AdapterContext.Issues.ImportedCount;

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, xmlKeyCutting.SectionTag,
                    LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName, keyLine.Name, keyLine.Marking),
                    LogBusinessAction.Import));
            }
        }

        /// <summary>
        /// Extends an existing system. Key cuttings whose external ID already exists are updated,
        /// and the others are created with IDs from the system counter. The counters for every line
        /// are re-seeded with 0 for the adapters that run after it.
        /// </summary>
        public void Update()
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            var keyLinesRegisteredInDB = new List<KeyLine>(ServiceLocator.Current.GetService<IKeyLinesTransceiver>().GetKeyLinesBySystem(AdapterContext.IDSystem));

            // Once a line has been created this flag stays true, so the counters are persisted
            // again on every later iteration, including iterations for existing lines.
            var updateSystemCounter = false;

            int totalKeyCuttingsCount = AdapterContext.Data.KeyCuttings.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                totalKeyCuttingsCount, 0);

            for (int idx = 0; idx < totalKeyCuttingsCount; idx++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                    totalKeyCuttingsCount, idx + 1);

                XMLKeyCutting xmlKeyCutting = AdapterContext.Data.KeyCuttings[idx];

                if (xmlKeyCutting.Name == global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CName ||
                    xmlKeyCutting.ID == global::ElvoTor.Managers.Files.XML.Resources.Strings.XML_Common_CylinderSystemCode)
                {
                    //This is an internal key cutting for a cylinder, it will not be imported
                    //to the database
                    continue;
                }

                var isNewKeyLine = false;

                var keyLine = GetKeyLineByExternalID(xmlKeyCutting.ID);
                if (keyLine == null)
                {
                    //or it doesn't exist, create a new key line
                    keyLine = new KeyLine();
                    isNewKeyLine = true;
                }

                if (isNewKeyLine)
                {
                    //Update only in new key lines "create"
                    keyLine.IDSystem   = AdapterContext.IDSystem;
                }

                if (isNewKeyLine)
                {
                    // New IDs come from the system counter rather than the file position. This
                    // keeps them distinct from the IDs already stored for the system.
                    keyLine.ID       = systemCountersService.GetNextIDKeyLine(AdapterContext.IDSystem);
                    updateSystemCounter = true;
                }

                //Label Keyline --> Key cutting
                if(IsEmptyField(keyLine.Name))
                    keyLine.Name       = GetString(xmlKeyCutting.Name, DataModelSizes.KeyLines.Name);
                if(IsEmptyField(keyLine.Marking))
                    keyLine.Marking    = GetString(xmlKeyCutting.Marking, DataModelSizes.KeyLines.Marking);
                if(isNewKeyLine)
                    keyLine.AltMarking = "";
                if(isNewKeyLine)
                    keyLine.Notes      = "";
                if(isNewKeyLine)
                    keyLine.CreationMode = KeyCreationMode.Imported;
                if (isNewKeyLine)
                    keyLine.Status = KeyStatus.None;
                if (isNewKeyLine)
                {
                    keyLine.IDExternal = xmlKeyCutting.ID;
                }

                if (isNewKeyLine)
                {
                    // Positions are assigned only when some stored line already has a nonzero
                    // LinePosition. Otherwise new lines keep the default and stay unordered like
                    // the rest.
                    if (keyLinesRegisteredInDB.FindAll(x => x.LinePosition != 0).Count > 0)
                    {
                        //There are elements with already calculated order
                        keyLine.LinePosition = keyLine.ID;
                    }
                }

                // Existing lines are added too, so key groups in the file can resolve to them by
                // external ID.
                AdapterContext.DataLookups.ImportedKeyLines.Add(keyLine.IDExternal, keyLine);
                AdapterContext.DataLookups.ImportedKeyLinesXML.Add(keyLine.IDExternal, xmlKeyCutting);

                if (isNewKeyLine)
                {
                    AdapterContext.DataLookups.ExtendedKeyLines.Add(keyLine.IDExternal, keyLine);
                }

                if (isNewKeyLine)
                {
                    ServiceLocator.Current.GetService<IKeyLinesTransceiver>().CreateKeyLine(keyLine);
                }
                else
                {
                    ServiceLocator.Current.GetService<IKeyLinesTransceiver>().UpdateKeyLine(keyLine);
                }

                //Even if we are saving, we need to store the qty zero, so when the key groups are
                //being updated, we have this info every group, then, when we update the masters,
                //we need to update the qty, so they are consistent
                AdapterContext.DataLookups.KeyLineKeyGroupsQty.Add(keyLine.ID, 0);

                //Even if we are saving, we need to store the qty zero, so when the master keys are
                //being updated, we have this info every key line, since there can be more than one
                //master key per key line, we need this info to then, when we update the master keys,
                //update the total count too, so they are consistent
                AdapterContext.DataLookups.KeyLineMechanicalKeysQty.Add(keyLine.ID, 0);

                // The counter is saved after the line is written, so the next GetNextIDKeyLine
                // call does not hand out the same ID again.
                if (updateSystemCounter)
                {
                    systemCountersService.UpdateSystemCounters();
                }

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                if (isNewKeyLine)
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, xmlKeyCutting.SectionTag,
                        LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName, keyLine.Name, keyLine.Marking),
                        LogBusinessAction.ImportExtension));
                    // Only created lines count as imported. Updated lines are logged as
                    // UpdateExtension and are not counted.
                    ++AdapterContext.Issues.ImportedCount;
                }
                else
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, xmlKeyCutting.SectionTag,
                        LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName, keyLine.Name, keyLine.Marking),
                        LogBusinessAction.UpdateExtension));
                }
            }
        }

        #endregion
    }
}

/*
 * Builds the starting ID counters for a newly imported system from the highest IDs that the other
 * XML adapters recorded in the shared context, then stores them through the system counters
 * transceiver. Save therefore depends on those adapters having run first; for example,
 * XMLRemotePDsAdapter.Save raises MaxIDRemotePDUsed once per element. Update only moves the
 * progress bar from 0 to 1 and changes no data.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.FileFormats.XML.Adapters
{
    public class XMLSystemCountersAdapter : XMLAdapterBase
    {
        #region Constructor

        public XMLSystemCountersAdapter(XMLAdapterContext context) : base(context) { }

        #endregion

        #region Public methods

        public void Save()
        {
            // Progress bar
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 0);

            SystemCounters newSystemCounters = new SystemCounters();
            newSystemCounters.IDSystem = AdapterContext.IDSystem;
            // Counters with a tracked maximum continue after the highest ID used, while the others
            // start from fixed values.
            newSystemCounters.NextIDKeyLine = AdapterContext.MaxIDKeyLineUsed + 1;
            newSystemCounters.NextIDMechanicalKey = AdapterContext.MaxIDMechanicalKeyUsed + 1;
            newSystemCounters.NextIDCylinderGroup = 1;
            newSystemCounters.NextIDCylinder = AdapterContext.MaxIDCylinderUsed + 1;
            newSystemCounters.NextIDElectronicKey = AdapterContext.MaxIDElectronicKeyUsed + 1;
            newSystemCounters.NextIDCKey = AdapterContext.MaxIDCKeyUsed + 1;
            newSystemCounters.NextIDHandOut = 2;
            newSystemCounters.NextIDHandIn = 1;
            newSystemCounters.NextIDJob = 1;
            // The access index continues after one slot per imported cylinder and per imported
            // CLIQ cylinder group, so 10 cylinders and 3 groups give 14.
            newSystemCounters.NextCylinderAccessesIndex = AdapterContext.DataLookups.ImportedCylinders.Count +
                                                          AdapterContext.DataLookups.ImportedCLIQCylinderGroups.Count + 1;
            // id 1 is reserved for the CLIQ user system
            newSystemCounters.NextIDUser = 2;
            //id 1 is reserved for the default local administrator
            newSystemCounters.NextIDPerson = 2;
            newSystemCounters.NextIDScheduleTemplate = 1;
            // If MaxIDRemotePDUsed reached 5 during the remote PD import, NextIDRemotePD becomes
            // 6.
            newSystemCounters.NextIDRemotePD = AdapterContext.MaxIDRemotePDUsed + 1;
            newSystemCounters.NextIDCylinderFirmwareUpgradeSession = 1;

            ServiceLocator.Current.GetService<ISystemCountersTransceiver>().CreateSystemCounters(newSystemCounters);

            // Progress bar
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 1);
        }

        /// <summary>
        /// Reports the step as done under the UpdateELS task without writing any counters.
        /// </summary>
        public void Update()
        {
            // Progress bar
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 0);

            // Progress bar
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 1);
        }

        #endregion
    }
}

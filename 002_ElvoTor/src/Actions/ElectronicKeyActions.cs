/*
 * Carries out the user-facing operations on electronic keys: opening the key dialogs, marking a
 * key broken or lost, returning it to the system, copying one key's settings to another, reading
 * battery diagnostics, updating DST, and exporting or saving audit trails. Most flows pass data to
 * a view by adding a setup parameter to ParameterManager, showing a modal dialog, and then
 * checking whether the dialog left a result parameter; a missing result counts as cancel. Long
 * work runs as a private task method inside a ProgressViewActions.ShowProgressView callback, and
 * that task reports progress and closes the view by its task ID. Database writes are grouped in
 * DatabaseManager transaction scopes that are completed only as the last step. Writes to a key go
 * through the CLIQAPI communicator, normally after system-key and indirect authentication. When a
 * flow finishes, ElectronicKeyUpdatedMessage and lockchart messages tell other views to refresh.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.SubModel.Validity;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.DST;
using ElvoTor.Parameters.Events;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Cylinders;
using ElvoTor.CLIQ.CLIQObjects;
using ViewProgressTasks = ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Lockchart;
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Windows;
using ElvoTor.Views.Keys;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.KeyBrokenLost;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Common;
using ElvoTor.Views.Events;
using ElvoTor.Views.Reports;
using ElvoTor.Views.AuditTrail;
using System.Diagnostics;
using ElvoTor.Views.Remote;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Services are resolved from ServiceLocator.Current, either at the point of use or through the
    /// lazily cached properties below. The managers used without a declaration here
    /// (ParameterManager, ViewManager, MessageDialogManager, LanguageManager, LogManager and
    /// others) come from ActionsBase or the imported namespaces.
    /// </summary>
    public class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
        /// <summary>
        /// These backing fields stay null until the matching property is first read. Some methods
        /// resolve the same interfaces straight from ServiceLocator instead, so both paths exist
        /// side by side.
        /// </summary>
        private IProgressViewActions progressViewActions;
        private ICKeysService cKeysService;
        private ICylindersService cylindersService;
        private IRemotePDsService remotePDsService;

        /// <summary>
        /// Each property resolves its service on first access and returns the cached instance after
        /// that. A service is therefore looked up only when a method actually needs it.
        /// </summary>
        private IProgressViewActions ProgressViewActions { get { if (progressViewActions == null) { progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>(); } return progressViewActions; } }
        private ICKeysService CKeysService { get { if (cKeysService == null) { cKeysService = ServiceLocator.Current.GetService<ICKeysService>(); } return cKeysService; } }
        private ICylindersService CylindersService { get { if (cylindersService == null) { cylindersService = ServiceLocator.Current.GetService<ICylindersService>(); } return cylindersService; } }
        private IRemotePDsService RemotePDsService { get { if (remotePDsService == null) { remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>(); } return remotePDsService; } }

        #region Public Methods

        /// <summary>
        /// Nothing is resolved in the constructor, so creating the class does not touch
        /// ServiceLocator or depend on service registration order.
        /// </summary>
        public ElectronicKeyActions()
        {

        }
        
        public void ShowContextMenu()
        {
            LogManager.LogTechnical("ElectronicKeyActions.ShowContextMenu: Start");

            // The string argument is the window name handed to ViewManager alongside the view
            // type. The same pattern is used by all the Show* methods in this class.
            ViewManager.ShowViewDialog<ViewContextMenuElectronicKey>("WindowContextMenuElectronicKey");
        }

        public void ShowCard()
        {
            LogManager.LogTechnical("ElectronicKeyActions.ShowCard: Start");

            ViewManager.ShowViewDialog<ViewElectronicKeyCard>("WindowElectronicKeyCard");
        }

        /// <summary>
        /// Opens the schedule dialog for the key held in ShowKeyScheduleCardParameter. For a
        /// standard-schedule key, it first tries to read the schedule from the key in the Key port.
        /// If the dialog does not report a save, the schedule data captured before the dialog
        /// opened is written back onto the matching key in a freshly loaded key list.
        /// </summary>
        public void ShowKeyScheduleCard()
        {
            var parameter = ParameterManager.GetParameter<ShowKeyScheduleCardParameter>();
            var keyListItemElectronicKeyAdapter = parameter.KeyListItemElectronicKeyAdapter;

            var electronicKey = keyListItemElectronicKeyAdapter.UnderlyingElectronicKey;

            // The clone is taken before the hardware read and before the dialog opens, so it holds
            // the schedule as it was when this method started. It is the value restored when the
            // user does not save.
            var electronicKeyCopy = electronicKey.CloneEntity();

            try
            {
                // Only standard-schedule keys are read back from the device. The read goes ahead
                // only when the identity at the Key port has the same CLIQUID and BRISANIAGroup as
                // this key, so a different key sitting in the port is never read into this one.
                if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                {
                    var communicator = ServiceLocator.Current.GetService<ICLIQAPI>();

                    var identity = communicator.Information.ReadElementIdentityExtended(
                            ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key);

                    if (identity.UID == electronicKey.CLIQUID && identity.Group == electronicKey.BRISANIAGroup)
                    {
                        var schedule = new KeyStandardSchedule();

                        // The loop runs for days 1 to 7 (day < 8), passing the key and the same
                        // schedule object to GetOperationalSchedule for each day.
                        for (int day = 1; day < 8; day++)
                        {
                            communicator.Time.GetOperationalSchedule(
                                ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key,
                                day, 
                                electronicKey, 
                                schedule);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // A new parameter with the same adapter is added so the dialog finds one when it
            // opens, whatever the earlier GetParameter call did to the first one.
            ParameterManager.AddParameter(new ShowKeyScheduleCardParameter(keyListItemElectronicKeyAdapter));

            LogManager.LogTechnical("ElectronicKeyActions.ShowKeyScheduleCard: Start");

            var ret = ViewManager.ShowViewDialog<ViewElectronicKeyScheduleCard>("WindowElectronicKeyScheduleCard");

            //This parameter is set from the view when save was successful
            if (ParameterManager.ExistsParameter<ScheduleUpdatedParameter>())
            {
                var parameterScheduleUpdated = ParameterManager.GetParameter<ScheduleUpdatedParameter>();

                return;
            }

            // On cancel or failure, the key list for the key's system is reloaded. The matching
            // item gets the cloned ScheduleData back, so edits made through the dialog do not stay
            // on that item's underlying key.
            var keyList = new List<KeyListItemAdapter>(ServiceLocator.Current
                .GetService<IKeyListService>()
                .GetKeyListBySystem(electronicKey.IDSystem, true, true));

            // A match needs the ID, the system and the item type all to be equal. The cast below
            // relies on a matching item type being a KeyListItemElectronicKeyAdapter; any other
            // runtime type would throw InvalidCastException.
            var keyListItem = keyList.Find(x => 
                x.ID.ID == keyListItemElectronicKeyAdapter.ID.ID &&
                x.IDSystem == keyListItemElectronicKeyAdapter.IDSystem &&
                x.ID.ItemType == keyListItemElectronicKeyAdapter.ID.ItemType); 

            // If the key is no longer in the reloaded list, nothing is restored.
            if (keyListItem != null)
            {
                ((KeyListItemElectronicKeyAdapter)keyListItem).UnderlyingElectronicKey.ScheduleData = electronicKeyCopy.ScheduleData;
            }
        }

        public void ShowKeyValidityCard()
        {
            LogManager.LogTechnical("ElectronicKeyActions.ShowKeyValidityCard: Start");

            ViewManager.ShowViewDialog<ViewElectronicKeyValidityCard>("WindowElectronicKeyValidityCard");
        }

        public void ShowRevalidationSettings()
        {
            LogManager.LogTechnical("ElectronicKeyActions.ShowRevalidationSettings: Start");

            ViewManager.ShowViewDialog<ViewElectronicKeyRevalidationSettings>("WindowElectronicKeyRevalidationSettings");
        }

        public void ShowKeySyncTimeCard()
        {
            LogManager.LogTechnical("ElectronicKeyActions.ShowKeySyncTimeCard: Start");

            ViewManager.ShowViewDialog<ViewElectronicKeySyncTimeCard>("WindowElectronicKeySyncTimeCard");
        }

        public void ShowSwitchAuditTrailCard()
        {
            LogManager.LogTechnical("ElectronicKeyActions.ShowSwitchAuditTrailCard: Start");

            // The same parameter object that was read is added back immediately, so the
            // switch-audit-trail view can read it again when it opens.
            var parameter = ParameterManager.GetParameter<SetupSwitchKeyAuditTrailParameter>();

            var electronicKey = parameter.ElectronicKey;

            ParameterManager.AddParameter(parameter);

            ViewManager.ShowViewDialog<ViewSwitchKeyAuditTrail>("WindowSwitchKeyAuditTrail");
        }

        public void ShowEventLogsCard(
            ElectronicKey electronicKey)
        {
            // The key is handed to the event log view through ShowEventLogsParameter, not as an
            // argument to the view.
            ParameterManager.AddParameter(new ShowEventLogsParameter(electronicKey));

            LogManager.LogTechnical("ElectronicKeyActions.ShowEventLogsCard: Start");

            ViewManager.ShowViewDialog<ViewEventLogs>("WindowEventLogs");
        }

        /// <summary>
        /// Only shows the demo notice; the key argument is not read.
        /// </summary>
        public void RemoveDynamicAccesses(
            ElectronicKey electronicKey)
        {
            MessageDialogManager.ShowDemo(
                LanguageManager["TextIsDemoFunctionality"]);
        }

        /// <summary>
        /// Runs UpdateDSTTask inside the UpdateDST progress view. Passing null for both dates makes
        /// the task pick the "get" failure text rather than the "set" one. Only exceptions that
        /// escape ShowProgressView itself reach this catch, and they are logged without a dialog.
        /// </summary>
        public void UpdateDST(DateTime? dstSummer, DateTime? dstWinter)
        {
            try
            {
                ServiceLocator.Current.GetService<IProgressViewActions>()
                    .ShowProgressView(
                        ViewProgressTasks.ViewProgressTaskIDs.UpdateDST,
                        LanguageManager["TitleUpdateDST"],
                        false,
                        LanguageManager["TextUpdatingDST"],
                        () => 
                        {
                            UpdateDSTTask(dstSummer, dstWinter);
                        },
                        true);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }
        }

        /// <summary>
        /// Shows the report options dialog for the key, then builds the report from the side
        /// options the user chose. If the dialog closes without leaving a ReportOptionsParameter,
        /// no report is generated.
        /// </summary>
        public void ShowKeyAccessCylinderListReport(
            ElectronicKey electronicKey)
        {
            //Define report options
            ParameterManager.AddParameter(
                new SetupReportOptionsParameter(electronicKey));

            ViewManager.ShowViewDialog<ViewSelectReportOptions>(
                "WindowSelectReportOptions");

            if (!ParameterManager.ExistsParameter<ReportOptionsParameter>())
            {
                return;
            }

            var parameter = ParameterManager.GetParameter<ReportOptionsParameter>();

            // The four side flags from the dialog are forwarded unchanged, so the report filters
            // cylinders the same way the options dialog described them.
            var cylinderAccesses = GetCylinderAccessesForReports(
                electronicKey,
                parameter.ASideChecked,
                parameter.ASideMechanicalChecked,
                parameter.BSideChecked,
                parameter.BSideMechanicalChecked
                );

            ReportManager.GenerateKeyAccessCylinderListReport(
                cylinderAccesses,
                electronicKey);
        }
        
        /// <summary>
        /// Builds the cylinders this key can open, for reports. It looks up the key's access entry
        /// for each cylinder in the key's system by cylinder.AccessesIndex. Cylinders with an empty
        /// entry or with Planned status are skipped, and LockchartAccessesUtils, given the four
        /// side flags, decides the rest. Items appear in the order returned by
        /// GetCylindersBySystem. On an exception, an error dialog is shown, the exception is
        /// logged, and the items collected so far are returned rather than an empty list.
        /// </summary>
        public ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports(
            ElectronicKey electronicKey,
            bool aSide, 
            bool aSideMechanical,
            bool bSide, 
            bool bSideMechanical)
        {
            var cylindersService = ServiceLocator.Current
                .GetService<ICylindersService>();

            var accessesService = ServiceLocator.Current
                .GetService<IAccessesService>();

            var lockchartAccessesUtils = new LockchartAccessesUtils();

            var cylinderAccesses = new ObservableCollection<CylinderAccessItem>();

            try
            {
                // The key's whole access row is loaded once. Each cylinder then picks its own cell
                // through AccessesIndex, which avoids one query per cylinder.
                var keyAccesses = accessesService.GetAccessesByID(electronicKey.IDSystem,
                    Types.Accesses.AccessesKeyType.ElectronicKey,
                    electronicKey.ID);

                var cylinders = cylindersService.GetCylindersBySystem(electronicKey.IDSystem);

                int length = cylinders.Count;
                for (int index = 0; index < length; index++)
                {
                    var cylinder = cylinders[index];

                    int cylinderAccessIndex = cylinder.AccessesIndex;

                    var keyAccessTypes = keyAccesses.GetAccess(cylinderAccessIndex);

                    // An empty access entry means the key has no relation to this cylinder, so the
                    // lockchart utility is not consulted.
                    if (!keyAccessTypes.IsEmpty())
                    {
                        // Planned cylinders are left out of reports only; GetCylinderAccesses
                        // below does not apply this filter.
                        if (cylinder.Status != Types.Cylinders.CylinderStatus.Planned)
                        {
                            var canKeyOpenCylinder = lockchartAccessesUtils.CanElectronicKeyOpenCylinderForReports(
                                cylinder, keyAccessTypes, 
                                aSide, aSideMechanical, 
                                bSide, bSideMechanical);

                            // The result is mapped to CylinderSide as follows: Yes to None, Both
                            // to Both, ASide to ASide, BSide to BSide. Any other value leaves
                            // None. For example, a non-planned double cylinder for which the
                            // utility returns ASide becomes an item with CylinderSide.ASide.
                            var aSideMechanic = Types.Cylinders.CylinderSide.None;
                            switch (canKeyOpenCylinder)
                            {
                                case CanKeyOpenCylinderType.Yes:
                                    aSideMechanic = Types.Cylinders.CylinderSide.None;
                                    break;
                                case CanKeyOpenCylinderType.Both:
                                    aSideMechanic = Types.Cylinders.CylinderSide.Both;
                                    break;
                                case CanKeyOpenCylinderType.ASide:
                                    aSideMechanic = Types.Cylinders.CylinderSide.ASide;
                                    break;
                                case CanKeyOpenCylinderType.BSide:
                                    aSideMechanic = Types.Cylinders.CylinderSide.BSide;
                                    break;
                                default:
                                    break;
                            }

                            // A No result is never added, even though the switch above left it at
                            // None.
                            if (canKeyOpenCylinder != CanKeyOpenCylinderType.No)
                            {
                                cylinderAccesses.Add(new CylinderAccessItem(cylinder, aSideMechanic));
                            }                            
                        }
                    }
                }

                return cylinderAccesses;
            }
            catch (Exception exception)
            {
                MessageDialogManager.ShowError(LanguageManager["TextAnUnexceptedErrorOccurredEnsureElectronicKeyIsNotProgrammed"]);
                LogManager.LogException(exception);
                return cylinderAccesses;
            }
        }

        /// <summary>
        /// Same traversal as GetCylinderAccessesForReports, with two differences: it keeps
        /// cylinders of every status, including Planned, and it calls CanElectronicKeyOpenCylinder
        /// without side flags. Failures are handled the same way: an error dialog, a log entry, and
        /// the partial list returned.
        /// </summary>
        public ObservableCollection<CylinderAccessItem> GetCylinderAccesses(
            ElectronicKey electronicKey)
        {
            var cylindersService = ServiceLocator.Current
                .GetService<ICylindersService>();

            var accessesService = ServiceLocator.Current
                .GetService<IAccessesService>();

            var lockchartAccessesUtils = new LockchartAccessesUtils();

            var cylinderAccesses = new ObservableCollection<CylinderAccessItem>();

            try
            {
                var keyAccesses = accessesService.GetAccessesByID(electronicKey.IDSystem,
                    Types.Accesses.AccessesKeyType.ElectronicKey,
                    electronicKey.ID);

                var cylinders = cylindersService.GetCylindersBySystem(electronicKey.IDSystem);

                int length = cylinders.Count;
                for (int index = 0; index < length; index++)
                {
                    var cylinder = cylinders[index];

                    int cylinderAccessIndex = cylinder.AccessesIndex;

                    var keyAccessTypes = keyAccesses.GetAccess(cylinderAccessIndex);

                    if (!keyAccessTypes.IsEmpty())
                    {
                        // Returns Yes, Both, ASide, BSide or No for this key and cylinder. Only No
                        // drops the cylinder from the list.
                        var canKeyOpenCylinder = lockchartAccessesUtils.CanElectronicKeyOpenCylinder(cylinder, keyAccessTypes);

                        var aSideMechanic = Types.Cylinders.CylinderSide.None;
                        switch (canKeyOpenCylinder)
                        {
                            case CanKeyOpenCylinderType.Yes:
                                aSideMechanic = Types.Cylinders.CylinderSide.None;
                                break;
                            case CanKeyOpenCylinderType.Both:
                                aSideMechanic = Types.Cylinders.CylinderSide.Both;
                                break;
                            case CanKeyOpenCylinderType.ASide:
                                aSideMechanic = Types.Cylinders.CylinderSide.ASide;
                                break;
                            case CanKeyOpenCylinderType.BSide:
                                aSideMechanic = Types.Cylinders.CylinderSide.BSide;
                                break;
                            default:
                                break;
                        }

                        if (canKeyOpenCylinder != CanKeyOpenCylinderType.No)
                        {
                            cylinderAccesses.Add(new CylinderAccessItem(cylinder, aSideMechanic));
                        }                        
                    }
                }

                return cylinderAccesses;
            }
            catch (Exception exception)
            {
                MessageDialogManager.ShowError(LanguageManager["TextAnUnexceptedErrorOccurredEnsureElectronicKeyIsNotProgrammed"]);
                LogManager.LogException(exception);
                return cylinderAccesses;
            }
        }
        
        /// <summary>
        /// Walks the user through marking a key as broken. In order, it confirms with the user,
        /// authenticates the system key, optionally picks a replacement key and copy options, asks
        /// for notes, hands the key in if it is handed out, and then runs the status change in a
        /// progress view. After that it informs the remote controller when licensed, raises an
        /// event, writes the business log and notifies views. Any earlier return leaves the key
        /// unchanged.
        /// </summary>
        public void MarkKeyAsBroken(ElectronicKey electronicKey)
        {
            try
            {
                LogManager.LogTechnical("ElectronicKeyActions.MarkKeyAsBroken: Start");

                var communicationService = ServiceLocator.Current
                   .GetService<ICLIQAPIActions>();

                // Checks whether this key currently answers at the Key port. The result only picks
                // which confirmation text is shown.
                bool keyCanBeReachedFromPD = communicationService.CheckIfElectronicKeyInserted(
                    CLIQAPIPDPort.Key, electronicKey, true);

                if (keyCanBeReachedFromPD)
                {
                    if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["TextProcessOfSettingKeyAsBrokenKeyRemainsInStock"])
                        != MessageDialogButtonType.Yes)
                    {
                        return;
                    }
                }
                else
                {
                    if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["TextProcessOfSettingKeyAsBrokenKeyIsInStock"])
                        != MessageDialogButtonType.Yes)
                    {
                        return;
                    }
                }

                var authentication = ServiceLocator.Current
                    .GetService<IAuthenticationActions>();

                // Any authentication result other than Authenticated ends the flow here without a
                // message from this method.
                if (authentication.AuthenticateCurrentCKey(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.SystemKey, false) != ElvoTor.CLIQApi.Types.CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                bool copyAccesses = false;
                bool copyValidity = false;
                bool copySchedule = false;

                bool keyCanBeReachedFromPDToCopyAccesses = false;

                bool broken = false;

                ElectronicKey keyToCopyAccesses = null;

                var electronicKeyUtils = new ElectronicKeyUtils();

                // A replacement is offered only for programmed keys; an unprogrammed key goes
                // straight to the notes dialog.
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    var keyCanBeReplaced =
                            MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["TextWouldYouLikeToCopyKeyAccessesOfBrokenKeyToReplacementKey"])
                            == MessageDialogButtonType.Yes;

                    if (keyCanBeReplaced)
                    {
                        // Set as soon as the user agrees to copy. It causes the replacement key to
                        // be probed below.
                        broken = true;

                        // The key-list dialog gets the broken key and a title, and reports the
                        // chosen key through SelectedBrokenLostKeyParameter. A missing parameter
                        // is treated as cancel.
                        ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(
                            electronicKey, LanguageManager["TextSelectReplacementKey"]));

                        var bResult = ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyList>("WindowSelectBrokenLostKeyList");

                        if (!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
                        {
                            return;
                        }

                        var parameterSelectedElectronicKey = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();
                        keyToCopyAccesses = parameterSelectedElectronicKey.ElectronicKey;

                        // The dialog can leave the parameter with no key selected, which also ends
                        // the flow.
                        if (keyToCopyAccesses == null)
                        {
                            return;
                        }

                        // The options dialog is set up with the broken key, not the replacement.
                        // Its three flags decide what the task copies.
                        ParameterManager.AddParameter(new SetupBrokenLostOptionsParameter(electronicKey));

                        var result = ViewManager.ShowViewDialog<ViewSelectBrokenLostOptions>("WindowSelectBrokenLostOptions");

                        if (!ParameterManager.ExistsParameter<BrokenLostOptionsParameter>())
                        {
                            return;
                        }

                        var parameterBrokenLostOptions = ParameterManager.GetParameter<BrokenLostOptionsParameter>();

                        copyAccesses = parameterBrokenLostOptions.CopyAccesses;
                        copyValidity = parameterBrokenLostOptions.CopyValidity;
                        copySchedule = parameterBrokenLostOptions.CopySchedule;
                    }

                    if (broken)
                    {
                        // Records whether the replacement key is in the Key port right now. The
                        // task uses this to decide whether validity and schedule may be copied and
                        // which way dynamic-key accesses are copied.
                        keyCanBeReachedFromPDToCopyAccesses = communicationService.CheckIfElectronicKeyInserted(
                            CLIQAPIPDPort.Key, keyToCopyAccesses, true);

                        while (keyCanBeReachedFromPDToCopyAccesses == false)
                        {
                            break;
                        }
                    }
                }

                // The notes dialog is required. Without a BrokenLostNotesParameter the flow stops
                // before any data is changed.
                var realBrokenLostNotesParameter = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("WindowBrokenLostNotes");

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // A handed-out key is handed in first, with a hand-in built from its current
                // IDHandOut. The SetupHandInReportParameter(false) is added just before the call
                // so HandInElectronicKey finds it.
                if (electronicKey.Status == KeyStatus.HandedOut)
                {
                    ParameterManager.AddParameter(new SetupHandInReportParameter(false));
                    var handed = ServiceLocator.Current.GetService<IHandInActions>().HandInElectronicKey(CreateHandIn(electronicKey), false, true);
                }

                // All user input has been gathered by now. Inside the task, the only dialogs are
                // the firmware schedule warning and the error message.
                ProgressViewActions.ShowProgressView(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken,
                    LanguageManager["TitleMarkElectronicKeyAsBroken"],
                    false,
                    LanguageManager["TextMarkingElectronicKeyAsBroken"],
                    () =>
                    {
                        ChangeElectronicKeyBrokenLostStatusTask(
                            electronicKey,
                            keyToCopyAccesses,
                            copyAccesses, copyValidity, copySchedule,
                            brokenLostNotesParameter,
                            keyCanBeReachedFromPDToCopyAccesses);
                    },
                    true);

                var authenticationInformation = ServiceLocator.Current.
                    GetService<ICLIQLicenseManager>();

                // With a remote licence, the full list of lost and broken keys in the system is
                // sent. The Exists check adds this key only when the service did not already
                // return it, so it is never sent twice. For example, if the service returns keys 4
                // and 9 and this key is 7, the list sent is 4, 9, 7.
                if (authenticationInformation.IsRemoteLicensed())
                {
                    var lostBrokenKeys = new List<ElectronicKey>(
                        ServiceLocator.Current.
                        GetService<IElectronicKeysService>().
                        GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));

                    if (!lostBrokenKeys.Exists(x => x.ID == electronicKey.ID))
                    {
                        lostBrokenKeys.Add(electronicKey);
                    }

                    var actionResult = ServiceLocator.Current.
                    GetService<IControllerActions>().SendLostKeysAsync(new List<ElectronicKey>(lostBrokenKeys));
                }

                // The status-change event records the time now, the C-key currently authenticated
                // in ProgramContext, and the notes the user entered.
                ServiceLocator.Current
                    .GetService<IEventActions>()
                    .GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey,
                        brokenLostNotesParameter.Notes);

                // The entity is identified by the configured AACode, the current system number,
                // the key's converted FCode, its BRISANIAGroup and its CLIQUID.
                LogManager.LogBusiness(new LogBusinessSetElectronicKeyAsBrokenMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessBRISANIAEntityIDInformation(
                                ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                ProgramContext.Current.System.CurrentSystem.SystemNumber, //Key System
                                FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(),
                                electronicKey.BRISANIAGroup,
                                electronicKey.CLIQUID),
                            "Electronic key set as broken"));

                MessageDialogManager.ShowInformation(LanguageManager["TextKeyHasBeenMarkedAsBroken"]);

                LogManager.LogTechnical("ElectronicKeyActions.MarkKeyAsBroken: End");
                // Views are told that the broken key changed, and that the replacement changed too
                // when one was chosen, then focus moves back to the lockchart.
                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(electronicKey));

                if (keyToCopyAccesses != null)
                {
                    MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(keyToCopyAccesses));
                }

                MessageManager.Send<FocusToLockchartRequestMessage>(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                MessageDialogManager.ShowInformation(LanguageManager["TextThereWasAProblemMarkingElectronicKeyAsBroken"]);
            }
        }

        /// <summary>
        /// Follows the same flow as MarkKeyAsBroken, with two differences. A caller can pass its
        /// own confirmation text, and for programmed keys the user also chooses the cylinders
        /// affected by the loss, which the task then processes through IssueKeyLost.
        /// </summary>
        public void MarkKeyAsLost(ElectronicKey electronicKey, string message = null)
        {
            try
            {
                LogManager.LogTechnical("ElectronicKeyActions.MarkKeyAsLost: Start");

                var electronicKeyUtils = new ElectronicKeyUtils();

                var communicationService = ServiceLocator.Current
                    .GetService<ICLIQAPIActions>();

                bool keyCanBeReachedFromPD = communicationService.CheckIfElectronicKeyInserted(
                    CLIQAPIPDPort.Key, electronicKey, true);

                // Without a caller text, the confirmation is chosen by whether the key answered at
                // the Key port, as in the broken flow.
                if (string.IsNullOrEmpty(message))
                {
                    message = keyCanBeReachedFromPD ? LanguageManager["TextProcessOfSettingKeyAsLostKeyRemainsInStock"]
                        : LanguageManager["TextProcessOfSettingKeyAsLostKeyIsInStock"];
                }

                //If we have a message it means that its coming from a key group and there we already
                //requested the user to confirm this action
                if (MessageDialogManager.ShowQuestion_No_Yes(message) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                var authentication = ServiceLocator.Current
                    .GetService<IAuthenticationActions>();

                if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                bool copyAccesses = false;
                bool copyValidity = false;
                bool copySchedule = false;

                bool keyCanBeReachedFromPDToCopyAccesses = false;

                bool lost = false;

                ElectronicKey keyToCopyAccesses = null;

                // IsProgrammed is checked here for the replacement offer and again further down
                // for the cylinder list. Both questions depend on the same state of the key.
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    var keyCanBeReplaced =
                            MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["TextWouldYouLikeToCopyKeyAccessesOfLostKeyToReplacementKey"])
                            == MessageDialogButtonType.Yes;

                    if (keyCanBeReplaced)
                    {
                        lost = true;

                        ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(
                            electronicKey, LanguageManager["TextSelectReplacementKey"]));

                        var bResult = ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyList>("WindowSelectBrokenLostKeyList");

                        if (!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
                        {
                            return;
                        }

                        var parameterSelectedElectronicKey = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();
                        keyToCopyAccesses = parameterSelectedElectronicKey.ElectronicKey;

                        if (keyToCopyAccesses == null)
                        {
                            return;
                        }

                        ParameterManager.AddParameter(new SetupBrokenLostOptionsParameter(electronicKey));

                        var result = ViewManager.ShowViewDialog<ViewSelectBrokenLostOptions>("WindowSelectBrokenLostOptions");

                        if (!ParameterManager.ExistsParameter<BrokenLostOptionsParameter>())
                        {
                            return;
                        }

                        var parameterBrokenLostOptions = ParameterManager.GetParameter<BrokenLostOptionsParameter>();

                        copyAccesses = parameterBrokenLostOptions.CopyAccesses;
                        copyValidity = parameterBrokenLostOptions.CopyValidity;
                        copySchedule = parameterBrokenLostOptions.CopySchedule;
                    }

                    if (lost)
                    {
                        keyCanBeReachedFromPDToCopyAccesses = communicationService.CheckIfElectronicKeyInserted(
                            CLIQAPIPDPort.Key, keyToCopyAccesses, true);

                        while (keyCanBeReachedFromPDToCopyAccesses == false)
                        {
                            break;
                        }
                    }
                }

                var realBrokenLostNotesParameter = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("WindowBrokenLostNotes");

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Stays null for unprogrammed keys, so the task skips IssueKeyLost.
                SelectedKeyLostCylinderListParameter selectedCylinderLostListParameter = null;
                if (electronicKeyUtils.IsProgrammed(electronicKey))
                {
                    // The same setup parameter type is reused with an empty title, this time for
                    // the affected-cylinder dialog.
                    ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(
                        electronicKey, string.Empty));

                    var cylinderLostKeyListResult = ViewManager.ShowViewDialog<ViewBrokenLostCylinderList>("WindowBrokenLostCylinderList");

                    // Cancelling the cylinder selection ends the flow before any status change,
                    // even though the notes are already entered.
                    if (!ParameterManager.ExistsParameter<SelectedKeyLostCylinderListParameter>())
                    {
                        return;
                    }

                    selectedCylinderLostListParameter = ParameterManager.GetParameter<SelectedKeyLostCylinderListParameter>();
                }

                ProgressViewActions.ShowProgressView(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                    LanguageManager["TitleMarkElectronicKeyAsLost"],
                    false,
                    LanguageManager["TextMarkingElectronicKeyAsLost"],
                    () =>
                    {
                        // The selected cylinder list is passed on to the task, which applies it
                        // after the status change is committed.
                        ChangeElectronicKeyLostStatusTask(electronicKey,
                            keyToCopyAccesses,
                            copyAccesses, copyValidity, copySchedule,
                            brokenLostNotesParameter,
                            selectedCylinderLostListParameter,
                            keyCanBeReachedFromPDToCopyAccesses);
                    },
                    true);

                var authenticationInformation = ServiceLocator.Current.
                    GetService<ICLIQLicenseManager>();

                // Same lost/broken list refresh as the broken flow, so the remote controller
                // receives this key among the lost ones.
                if (authenticationInformation.IsRemoteLicensed())
                {
                    var lostBrokenKeys = new List<ElectronicKey>(
                        ServiceLocator.Current.
                        GetService<IElectronicKeysService>().
                        GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));

                    if (!lostBrokenKeys.Exists(x => x.ID == electronicKey.ID))
                    {
                        lostBrokenKeys.Add(electronicKey);
                    }

                    var actionResult = ServiceLocator.Current.
                    GetService<IControllerActions>().SendLostKeysAsync(new List<ElectronicKey>(lostBrokenKeys));
                }

                ServiceLocator.Current
                    .GetService<IEventActions>()
                    .GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey,
                        brokenLostNotesParameter.Notes);

                LogManager.LogBusiness(new LogBusinessSetElectronicKeyAsLostMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessBRISANIAEntityIDInformation(
                                ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                ProgramContext.Current.System.CurrentSystem.SystemNumber, //Key System
                                FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(),
                                electronicKey.BRISANIAGroup,
                                electronicKey.CLIQUID),
                            "Electronic key set as lost"));

                MessageDialogManager.ShowInformation(LanguageManager["TextKeyHasBeenMarkedAsLost"]);

                LogManager.LogTechnical("ElectronicKeyActions.MarkKeyAsLost: End");
                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(electronicKey));

                if (keyToCopyAccesses != null)
                {
                    MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(keyToCopyAccesses));
                }

                MessageManager.Send<FocusToLockchartRequestMessage>(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                // The error dialog uses the same text key as MarkKeyAsBroken.
                MessageDialogManager.ShowInformation(LanguageManager["TextThereWasAProblemMarkingElectronicKeyAsBroken"]);
            }
        }

        /// <summary>
        /// Restores a broken or lost key to the system. When the key answers at the Key port, the
        /// system key and the key itself are authenticated first. The new status defaults to
        /// InStock; if the key has a holder, a dialog picks the status. In one database scope, the
        /// key's state and status change are saved, and for an InStock key in the port the validity
        /// is also written to the device. Finally the remote controller list is updated, an event
        /// is raised and views are notified.
        /// </summary>
        public void ReturnToSystem(ElectronicKey electronicKey)
        {
            try
            {
                LogManager.LogTechnical("ElectronicKeyActions.ReturnToSystem: Start");

                var result = MessageDialogManager.ShowQuestion_No_Yes(
                    LanguageManager["TextProcessOfRestoringElectronicKeyToSystem"]);

                if (result != MessageDialogButtonType.Yes)
                {
                    return;
                }

                LogManager.LogTechnical("ElectronicKeyActions.ReturnToSystem.SelectStatus.Begin");

                var communicator = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                // Whether the key is in the Key port decides three things: whether it is
                // authenticated, whether its validity and schedule are reset, and whether the
                // device is written.
                bool canReachKeyFromSystemClutch = communicator.CheckIfElectronicKeyInserted(
                    CLIQAPIPDPort.Key, electronicKey, true);

                BrokenLostNotesParameter brokenLostNotesParameter = null;
                // The whole sequence of authentication, dialogs and database work runs inside one
                // CLIQAPICommunicationTransaction that is disposed when the block ends. An early
                // return inside also ends it.
                using (new CLIQAPICommunicationTransaction())
                {
                    if (canReachKeyFromSystemClutch)
                    {
                        var authentication = ServiceLocator.Current
                            .GetService<IAuthenticationActions>();

                        if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                        {
                            return;
                        }

                        if (authentication.AuthenticateIndirect(
                            CLIQAPIPDPort.Key,
                            true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                        {
                            return;
                        }
                    }

                    // InStock is used unless the key has a holder. For a held key the options
                    // dialog decides the status, and closing it without a result cancels the whole
                    // flow.
                    KeyStatus newStatus = KeyStatus.InStock;

                    var oldStatus = electronicKey.Status;
                    var keyHolder = electronicKey.KeyHolder;

                    if (electronicKey.KeyHolder != null)
                    {
                        ParameterManager.AddParameter(new SetupReturnToSystemOptionsParameter(electronicKey));
                        var resultStatus = ViewManager.ShowViewDialog<ViewReturnToSystemOptions>("WindowReturnToSystemOptions");

                        if (!ParameterManager.ExistsParameter<ReturnToSystemOptionsParameter>())
                        {
                            return;
                        }

                        // The parameter's KeyStatus is cast straight to the KeyStatus enum, so the
                        // dialog must supply a valid enum value.
                        newStatus = (KeyStatus)ParameterManager.GetParameter<ReturnToSystemOptionsParameter>().KeyStatus;
                    }

                    // Notes are required here as in the broken and lost flows. Cancelling leaves
                    // the key unchanged.
                    var realBrokenLostNotesParameter = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("WindowBrokenLostNotes");

                    if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    {
                        return;
                    }

                    using (var scope = DatabaseManager.GenerateTransactionScope())
                    {
                        // Assigned inside the scope but read after it. Every path that skips this
                        // line returns first, so the read below never sees null.
                        brokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                        electronicKey.Status = newStatus;

                        var statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();

                        // The status change is recorded the same way in both branches. Only a key
                        // in the port that returns to InStock also has its validity set to Never
                        // with no dates, and its schedule set to a new standard schedule.
                        if (canReachKeyFromSystemClutch)
                        {
                            statusChangedActions.AddStatusChange(electronicKey, DateTime.Now, newStatus,
                                brokenLostNotesParameter.Notes);

                            if (newStatus == KeyStatus.InStock)
                            {
                                electronicKey.ValidityMode = KeyValidityMode.Never;
                                electronicKey.ValidityFrom = null;
                                electronicKey.ValidityTo = null;

                                electronicKey.ScheduleMode = KeyScheduleMode.Standard;
                                electronicKey.ScheduleData = new KeyStandardSchedule();
                            }
                        }
                        else
                        {
                            statusChangedActions.AddStatusChange(electronicKey, DateTime.Now, newStatus,
                                brokenLostNotesParameter.Notes);
                        }

                        //If we are returning the key back to stock,
                        //set the key holder to 0 to
                        //indicate that the key is not owned by anyone
                        if (newStatus == KeyStatus.InStock)
                        {
                            electronicKey.IDKeyHolder = 0;
                        }

                        ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);

                        // The device validity is written before Complete. An exception from
                        // SetKeyValidity therefore skips Complete and the database changes above
                        // are not committed. The scope may be null, and then there is nothing to
                        // complete.
                        if (canReachKeyFromSystemClutch && newStatus == KeyStatus.InStock)
                        {
                            CLIQAPI.Time.SetKeyValidity(CLIQAPIPDPort.Key, KeyValidityMode.Never, null, null);
                        }

                        scope?.Complete();
                    }
                }

                var authenticationInformation = ServiceLocator.Current.
                GetService<ICLIQLicenseManager>();

                // With a remote licence, this key is removed from the lost/broken list before
                // sending. RemoveAll drops every entry with this ID.
                if (authenticationInformation.IsRemoteLicensed())
                {
                    var lostBrokenKeys = new List<ElectronicKey>(
                    ServiceLocator.Current.
                    GetService<IElectronicKeysService>().
                    GetLostBrokenElectronicKeysBySystem(electronicKey.IDSystem));

                    int index = lostBrokenKeys.RemoveAll(x => x.ID == electronicKey.ID);

                    var actionResult = ServiceLocator.Current.
                    GetService<IControllerActions>().SendLostKeysAsync(lostBrokenKeys);
                }

                LogManager.LogTechnical("ElectronicKeyActions.ReturnToSystem: Trigger Events");

                // The notes parameter from inside the scope is used for the status-change event.
                ServiceLocator.Current
                    .GetService<IEventActions>()
                    .GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey,
                        brokenLostNotesParameter.Notes);

                LogManager.LogBusiness(new LogBusinessReturnElectronicKeyToSystemMessage(LogManager.GetCurrentUserInformation(),
                            new Managers.Logs.LogBusinessDataModel.LogBusinessBRISANIAEntityIDInformation(
                                ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                ProgramContext.Current.System.CurrentSystem.SystemNumber, //System Key
                                FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(),
                                electronicKey.BRISANIAGroup,
                                electronicKey.CLIQUID),
                            "Electronic key returned to system"));

                MessageDialogManager.ShowInformation(LanguageManager["TextKeyReturnedToSystem"]);
                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(electronicKey));
            }
            catch (Exception ex)
            {
                LogManager.LogTechnical("ElectronicKeyActions.ReturnToSystem.ChangeElectronicStatus: Error");

                LogManager.LogException(ex);

                MessageDialogManager.ShowInformation(LanguageManager["TextProcessOfRestoringElectronicKeyStatusWasNotCompleted"]);
            }
        }
        
        /// <summary>
        /// Only shows the demo notice; the key is not read.
        /// </summary>
        public void ReadAuditTrail(ElectronicKey electronicKey)
        {
            MessageDialogManager.ShowDemo(
                LanguageManager["TextIsDemoFunctionality"]);
        }

        /// <summary>
        /// Shows the key's audit trail list. The options dialog appears only when no
        /// AuditTrailOptionsParameter exists yet, so an earlier one is reused for the list. If the
        /// dialog closes without leaving options, the list is not shown.
        /// </summary>
        public void ViewAuditTrail(ElectronicKey electronicKey)
        {
            var parameterAuditTrailOptions = new AuditTrailOptionsParameter();

            if (!ParameterManager.ExistsParameter<AuditTrailOptionsParameter>())
            {
                LogManager.LogTechnical("ActionsElectronicKeys.ViewAuditTrail: ViewSelectAuditTrailOptions");
                ViewManager.ShowViewDialog<ViewSelectAuditTrailOptions>("WindowSelectAuditTrailOptions");

                if (!ParameterManager.ExistsParameter<AuditTrailOptionsParameter>())
                {
                    return;
                }
            }

            // The key is passed to the list view through KeyAuditTrailKeyParameter, added just
            // before the view opens.
            ParameterManager.AddParameter(new KeyAuditTrailKeyParameter(electronicKey));

            LogManager.LogTechnical("ActionsElectronicKeys.ViewAuditTrail: ViewKeyAuditTrail");
            ViewManager.ShowViewDialog<ViewKeyAuditTrailList>("WindowKeyAuditTrailList");
        }

        /// <summary>
        /// Copies validity, schedule and possibly accesses from sourceKey to a key the user
        /// selects. It returns true only when the flow reaches the end; it returns false on
        /// authentication failure, a source not in Functional programming mode, any cancelled
        /// dialog, or any exception.
        /// </summary>
        public bool CopyElectronicKey(ElectronicKey sourceKey)
        {
            try
            {
                LogManager.LogTechnical("ElectronicKeyActions.CopyElectronicKey: Start");

                var authentication = ServiceLocator.Current.GetService<IAuthenticationActions>();
                if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false)
                    != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }

                // Only a source programmed in Functional mode can be copied; any other programming
                // mode shows a message and stops.
                if (sourceKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["TextCannotProceedWithHousingProgrammedKey"]);
                    return false;
                }

                ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(sourceKey, LanguageManager["TextSelectKeyToCopy"]));

                var bResult = ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyList>("WindowSelectBrokenLostKeyList");

                if (!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
                {
                    return false;
                }
                
                var parameterSelectedElectronicKey = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();
                var targetKey = parameterSelectedElectronicKey.ElectronicKey;

                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["TextCopyingElectronicKeyRequiresReprogramming"])
                    != MessageDialogButtonType.Yes)
                {
                    return false;
                }

                var communicator = ServiceLocator.Current.
                    GetService<ICLIQAPIActions>();

                // Whether the target answers at the Key port decides if validity can be copied and
                // which final message is shown.
                bool keyCanBeReachedFromPDToCopyAccesses = communicator.
                        CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, targetKey, true);

                bool copySchedule = true;

                // Schedules are copied only between non-normal keys. If either key is a NormalKey,
                // copySchedule stays false.
                if (targetKey.DeviceType == KeyDeviceType.NormalKey ||
                    sourceKey.DeviceType == KeyDeviceType.NormalKey)
                {
                    //We are copying a normal key to/from a dynamic key, then we cannot do a schedule copy
                    copySchedule = false;
                }

                bool copyValidity = true;

                // Validity is written to the device, so it is dropped when the target is not in
                // the port.
                if (!keyCanBeReachedFromPDToCopyAccesses)
                {
                    copyValidity = false;
                }

                bool copyAccesses = false;
                bool copyAccessesFromOrToDynamicKey = false;
                // This branch runs unless both keys are DynamicKey. It asks a single yes/no
                // question; the copy dialog in the else branch is used only when both are dynamic.
                if (targetKey.DeviceType != KeyDeviceType.DynamicKey ||
                    sourceKey.DeviceType != KeyDeviceType.DynamicKey)
                {
                    copyAccessesFromOrToDynamicKey = false;

                    // Keys are labelled as line-group-position. For example, IDKeyLine 3,
                    // IDKeyGroup 12 and second place in its group gives "3-12-2".
                    var keyLine = sourceKey.IDKeyLine + "-" + sourceKey.IDKeyGroup + "-" +
                        GetKeyPositionOnList(sourceKey.ID, sourceKey.IDKeyGroup);

                    var targetKeyLine = targetKey.IDKeyLine + "-" + targetKey.IDKeyGroup + "-" +
                        GetKeyPositionOnList(targetKey.ID, targetKey.IDKeyGroup);

                    var result = MessageDialogManager.ShowQuestion_No_Yes(
                        string.Format(LanguageManager["TextCopyAccessesFromKeyToKey"], keyLine, sourceKey.Marking, targetKeyLine, targetKey.Marking));

                    if (result == MessageDialogButtonType.Yes)
                    {
                        copyAccesses = true;
                    }
                }
                else
                {
                    //Check if we need to copy the cylinder accesses
                    ServiceLocator.Current.GetService<IParameterManager>().AddParameter(
                      new KeysToCopyParameter(sourceKey, targetKey));

                    var copyKeyAccessesResult = ViewManager.ShowViewDialog<ViewSelectCopyKeyAccesses>("WindowSelectCopyKeyAccesses");

                    if (!ParameterManager.ExistsParameter<CopyKeyAccessesSelectedParameter>())
                    {
                        return false;
                    }

                    var selectCopyAccessesParameter = ParameterManager.GetParameter<CopyKeyAccessesSelectedParameter>();

                    if (selectCopyAccessesParameter.CopyKey)
                    {
                        copyAccessesFromOrToDynamicKey = true;
                    }

                    if (selectCopyAccessesParameter.CopyCylinder)
                    {
                        copyAccesses = true;
                    }
                }

                // A standard source schedule that is in use is checked for two states: all seven
                // days enabled with no from or to time, or all seven days disabled. Either state
                // shows a message and turns off both the schedule copy and the validity copy. For
                // example, if Monday has a FromTime and another day is disabled, neither condition
                // holds and the flags stay as they are.
                if (sourceKey.ScheduleMode == KeyScheduleMode.Standard)
                {
                    if (sourceKey.UseSchedule)
                    {
                        var standardSchedule = (KeyStandardSchedule)sourceKey.ScheduleData;

                        if (standardSchedule.Monday.Enabled && !standardSchedule.Monday.FromTime.HasValue && !standardSchedule.Monday.ToTime.HasValue &&
                        standardSchedule.Tuesday.Enabled && !standardSchedule.Tuesday.FromTime.HasValue && !standardSchedule.Tuesday.ToTime.HasValue &&
                        standardSchedule.Wednesday.Enabled && !standardSchedule.Wednesday.FromTime.HasValue && !standardSchedule.Wednesday.ToTime.HasValue &&
                        standardSchedule.Thursday.Enabled && !standardSchedule.Thursday.FromTime.HasValue && !standardSchedule.Thursday.ToTime.HasValue &&
                        standardSchedule.Friday.Enabled && !standardSchedule.Friday.FromTime.HasValue && !standardSchedule.Friday.ToTime.HasValue &&
                        standardSchedule.Saturday.Enabled && !standardSchedule.Saturday.FromTime.HasValue && !standardSchedule.Saturday.ToTime.HasValue &&
                        standardSchedule.Sunday.Enabled && !standardSchedule.Sunday.FromTime.HasValue && !standardSchedule.Sunday.ToTime.HasValue)
                        {
                            ServiceLocator.Current.GetService<IMessageDialogManager>().ShowInformation(LanguageManager["TextKeyAccessDisableTimeValues"]);

                            copySchedule = false;
                            copyValidity = false;
                        }
                        else if ((!standardSchedule.Monday.Enabled) && (!standardSchedule.Tuesday.Enabled) && (!standardSchedule.Wednesday.Enabled) &&
                            (!standardSchedule.Thursday.Enabled) && (!standardSchedule.Friday.Enabled) && (!standardSchedule.Saturday.Enabled) &&
                            (!standardSchedule.Sunday.Enabled))
                        {
                            ServiceLocator.Current.GetService<IMessageDialogManager>().ShowInformation(LanguageManager["TextKeyAccessDisableTimeValues"]);

                            copySchedule = false;
                            copyValidity = false;
                        }
                    }
                }
                
                ProgressViewActions.ShowProgressView(
                    ViewProgressTasks.ViewProgressTaskIDs.CopyElectronicKey,
                    LanguageManager["TitleCopyElectronicKey"],
                    false,
                    LanguageManager["TextGatheringInformation"],
                    () =>
                    {
                        // All flags decided above are passed to the task together with the
                        // target's reachability.
                        CopyElectronicKeyTask(sourceKey, targetKey,
                            copyAccesses, copyAccessesFromOrToDynamicKey, copyValidity, copySchedule, 
                            keyCanBeReachedFromPDToCopyAccesses);
                    },
                    true);

                LogManager.LogBusiness(new LogBusinessElectronicKeyCopiedMessage(LogManager.GetCurrentUserInformation(),
                        new Managers.Logs.LogBusinessDataModel.LogBusinessBRISANIAEntityIDInformation(
                            ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                            ProgramContext.Current.System.CurrentSystem.SystemNumber, //System Key
                            FCode.FromCLIQAPIFCode(sourceKey.CLIQFCode).ToLogBusiness(),
                            sourceKey.BRISANIAGroup,
                            sourceKey.CLIQUID),
                        "Electronic key copied"));

                // The final message depends on reachability. A target in the port is reported as
                // reprogrammed. Otherwise a remote-licensed system reports that reprogramming is
                // still needed. With neither, no message is shown.
                if (keyCanBeReachedFromPDToCopyAccesses)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["TextElectronicKeyHasBeenCopiedKeyHasBeenReprogrammed"]);
                }
                else if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
                {
                    MessageDialogManager.ShowInformation(LanguageManager["TextElectronicKeyHasBeenCopiedKeyNeedsToReprogramed"]);
                }

                // Only the target key is reported as updated, followed by a lockchart refresh and
                // a focus request.
                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(targetKey));

                MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                MessageManager.Send<FocusToLockchartRequestMessage>(new FocusToLockchartRequestMessage());

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogTechnical("ElectronicKeyActions.CopyElectronicKey: Error");
                LogManager.LogException(ex);

                MessageDialogManager.ShowError(LanguageManager["TextCopyingElectronicKeyFailed"]);

                return false;
            }
        }

        /// <summary>
        /// Returns the 1-based position of a key among the electronic keys of a group in the
        /// current system, in the order the service returns them. For example, keys with IDs 5, 8
        /// and 11 and idKey 8 give IndexOf 1, so the result is 2. When the key is not found, Find
        /// returns null, IndexOf gives -1 and the result is 0.
        /// </summary>
        public int GetKeyPositionOnList(int idKey, int idKeyGroup)
        {
            // The group is looked up in the system from ProgramContext, not in a system taken from
            // a key.
            var keyGroup = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(ProgramContext.Current.System.CurrentSystem.ID, idKeyGroup);

            var keys = ServiceLocator.Current.GetService<IElectronicKeysService>()
                .GetElectronicKeysByKeyGroup(keyGroup)
                .ToList();

            return keys.IndexOf(keys.Find(x => x.ID == idKey)) + 1;
        }

        /// <summary>
        /// Returns the value from RequestDiagnosticInformation for the key in the Key port. It
        /// returns -1 when system-key authentication fails, when this key is not inserted, when
        /// indirect authentication fails, or when any exception occurs. Callers therefore cannot
        /// tell these failures apart.
        /// </summary>
        public int CheckBatteryStatus(ElectronicKey electronicKey)
        {
            try
            {
                LogManager.LogTechnical("ElectronicKeyActions.CheckBatteryStatus: Start");

                var authentication = ServiceLocator.Current
                    .GetService<IAuthenticationActions>();

                if (authentication.AuthenticateCurrentCKey(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.SystemKey, false) != ElvoTor.CLIQApi.Types.CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return -1;
                }

                if (!ServiceLocator.Current.GetService<ICLIQAPIActions>().CheckIfElectronicKeyInserted(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, electronicKey, false))
                {
                    return -1;
                }
                else
                {
                    // Before the key is authenticated, its firmware version is updated if needed,
                    // once the inserted key is confirmed to be this key.
                    var firmwareAction = ServiceLocator.Current.GetService<IFirmwareActions>();

                    LogManager.LogTechnical("ElectronicKeyActions.CheckBatteryStatus.UpdateFirmwareVersionIfNeeded.Begin");
                    firmwareAction.UpdateFirmwareVersionIfNeeded(electronicKey);
                }

                if (authentication.AuthenticateIndirect(
                        ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key,
                        true) != ElvoTor.CLIQApi.Types.CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    return -1;
                }

                return ServiceLocator.Current
                    .GetService<ICLIQAPI>().Information.RequestDiagnosticInformation(ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Writes the given audit trail items to a CSV file the user chooses, with a default name
        /// built from localized texts, the key marking, the system number and the current time.
        /// </summary>
        public void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key)
        {
            DateTime now = DateTime.Now;

            //We appended the time to match the keys file names
            var path1 = LanguageManager["TextsKeyAuditTrail"].Replace(' ', '_') +
                "_" + LanguageManager["TextSystem"] + "_" + key.Marking + "_"+ ProgramContext.Current.System.CurrentSystem.SystemNumber + "_" +
                string.Format("{0}{1:00}{2:00}_{3:00}{4:00}{5:00}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            var filePath = FileDialogManager.SaveCSVDialog(Path.Combine(LocationManager.GetMyDocumentsLocation(), path1 + ".csv"));

            // A null or empty path means the save dialog was cancelled, so nothing is written and
            // no message is shown.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            using (var writer = new StreamWriter(filePath))
            using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture, false))
            {
                csv.WriteRecords(items);
            }

            MessageDialogManager.ShowInformation(LanguageManager["TextAuditTrailSaved"]);
        }

        /// <summary>
        /// Removes an electronic key from its group after the user confirms. The group's key count
        /// is decremented and the key deleted in one database scope. The deleted message and
        /// confirmation are sent only when nothing threw.
        /// </summary>
        public void DeleteElectronicKey(KeyListItemElectronicKeyAdapter electronicKey)
        {
            LogManager.LogTechnical("ActionsElectronicKeys.DeleteElectronicKey: Delete key from group");

            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["TextConfirmationDeleteElectronicKeyFromGroup"])
                != MessageDialogButtonType.Yes)
            {
                return;
            }

            try
            {
                LogManager.LogTechnical("ActionsElectronicKeys.DeleteElectronicKey: Delete electronic key");

                var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                var keyGroup = keyGroupsService.GetKeyGroupByID(
                    electronicKey.IDSystem, electronicKey.UnderlyingElectronicKey.IDKeyGroup);

                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    // The counter is decremented in memory and saved before the delete. If either
                    // call throws, Complete is skipped and neither change is committed, as long as
                    // a scope was created.
                    keyGroup.ElectronicKeyQty--;

                    keyGroupsService.UpdateKeyGroup(keyGroup);

                    ServiceLocator.Current.GetService<IElectronicKeysService>().DeleteElectronicKey(electronicKey.UnderlyingElectronicKey);

                    scope?.Complete();
                }

                MessageManager.Send<ElectronicKeyDeletedMessage>(new ElectronicKeyDeletedMessage(electronicKey));
                MessageDialogManager.ShowInformation(LanguageManager["TextElectronicKeyRemovedFromGroup"]);

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("ActionsElectronicKeys.DeleteElectronicKey: Delete error");

                MessageDialogManager.ShowError(LanguageManager["TextElectronicKeyDeleteFromGroupProcessFailed"]);
            }
        }

        #endregion //

        #region Private Methods

        /// <summary>
        /// Writes pairs of access index and access type into the given accesses and saves them.
        /// accessIndexes[i] pairs with accessList[i], and the count comes from accessIndexes, so
        /// accessList must have at least as many entries. Any exception is logged and reported in
        /// an information dialog instead of being rethrown.
        /// </summary>
        private void UpdateAccesses(
            Accesses serialKeyAccesses,
            List<int> accessIndexes,
            List<AccessTypes> accessList)
        {
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            try
            {
                int length = accessIndexes.Count;
                for (int index = 0; index < length; index++)
                {
                    serialKeyAccesses.SetAccess(accessIndexes[index], accessList[index]);
                }

                accessesService.UpdateAccesses(serialKeyAccesses);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["TextSerialKeyAccessesWereUpdatedWithErrors"]);
            }
        }
        
        /// <summary>
        /// Sets the clock and DST dates of the key in the Key port and saves them on its database
        /// record. It stops at the first failed check, and each failure publishes a false
        /// UpdateDSTResultParameter. The checks are, in order: local PD communication, a readable
        /// identity, a NormalKey or DynamicKey FCode, an MKS equal to the current system number, a
        /// matching database record, a DynamicKey or QuartzKey device type, and indirect
        /// authentication. success is set only after the writes and logging, and the finally block
        /// uses it to show the failure error.
        /// </summary>
        private void UpdateDSTTask(DateTime? dstSummer, DateTime? dstWinter)
        {
            bool success = false;

            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            var localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            var communicatorActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            // Both dates null selects the "get DST failed" text; any date present selects "set DST
            // failed".
            bool dstNotSet = !dstSummer.HasValue && !dstWinter.HasValue;

            try
            {
                LogManager.LogTechnical("ElectronicKeyActions.UpdateDSTTask: Start");

                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    ShowResultParameters(false);
                    return;
                }

                LogManager.LogTechnical("ElectronicKeyActions.UpdateDSTTask.CheckIfElectronicKeyInserted.Begin");

                var identity = communicatorActions.GetElementIdentity(
                        CLIQAPIPDPort.Key);

                if (identity == null)
                {
                    LogManager.LogTechnical("ElectronicKeyActions.UpdateDSTTask: Information is null");
                    MessageDialogManager.ShowInformation(LanguageManager["TextUnableToUpdateDST"]);
                    ShowResultParameters(false);
                    return;
                }

                // The identity's FCode admits normal keys here, but the database DeviceType check
                // below then accepts only dynamic and quartz keys.
                if (identity.FCode != CLIQAPIFCode.NormalKey && 
                    identity.FCode != CLIQAPIFCode.DynamicKey)
                {
                    LogManager.LogTechnical("ElectronicKeyActions.UpdateDSTTask: Invalid life cycle");
                    MessageDialogManager.ShowInformation(LanguageManager["txtUpdateDSTInvalidLifeCycle"]);
                    ShowResultParameters(false);
                    return;
                }

                // The key must belong to the system open in the program. Its MKS is compared with
                // the current SystemNumber.
                if (identity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    LogManager.LogTechnical("ElectronicKeyActions.UpdateDSTTask: Invalid MKS");
                    MessageDialogManager.ShowInformation(LanguageManager["txtUpdateDSTInvalidMKS"]);

                    ShowResultParameters(false);
                    return;
                }

                var eKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                // The key is found by the current system ID plus the group and UID read from the
                // device. A key unknown to this system's database stops the update.
                var key = eKeyService.GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, identity.Group, identity.UID);
                if (key == null)
                {
                    LogManager.LogTechnical("ElectronicKeyActions.UpdateDSTTask: Unable to read it from the DB");
                    MessageDialogManager.ShowInformation(LanguageManager["txtUpdateDSTKeyDoesNotExist"]);
                    ShowResultParameters(false);
                    return;
                }

                if (key.DeviceType != KeyDeviceType.DynamicKey
                    && key.DeviceType != KeyDeviceType.QuartzKey)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["TextInvalidKeyType"]);
                    ShowResultParameters(false);
                    return;
                }

                var authentication = ServiceLocator.Current.GetService<IAuthenticationActions>();
                var communicator = ServiceLocator.Current.GetService<ICLIQAPI>();

                if (authentication.AuthenticateIndirect(
                        CLIQAPIPDPort.Key,
                        true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    ShowResultParameters(false);
                    return;
                }

                // The key's clock is set to the PC's local time before the DST dates are written.
                communicator.Time.SetTime(
                    CLIQAPIPDPort.Key, DateTime.Now);

                communicator.Time.SetDST(
                    CLIQAPIPDPort.Key, dstSummer, dstWinter);

                // The record is updated only after both device writes succeed, so the database
                // does not record DST dates the key never received.
                key.DSTSummer = dstSummer;
                key.DSTWinter = dstWinter;
                key.LastDSTUpdate = DateTime.Now;

                eKeyService.UpdateElectronicKey(key);

                // Views are informed synchronously through Process before UpdateEntity runs on the
                // same key.
                MessageManager.Process<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(key));

                eKeyService.UpdateEntity(key);

                success = true;

                LogManager.LogBusiness(
                    new LogBusinessUpdateElectronicKeyMessage(
                    LogManager.GetCurrentUserInformation(),
                    new LogBusinessBRISANIAEntityIDInformation(
                        ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber, //Key System
                        FCode.FromCLIQAPIFCode(key.CLIQFCode).ToLogBusiness(),
                        key.BRISANIAGroup,
                        key.CLIQUID),
                    "Electronic key DST updated",
                    LogBusinessAction.UpdateDST));

                ShowResultParameters(true);

                // The progress view is closed here on success and again in finally, so it is
                // closed on every path.
                progressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.UpdateDST);

            }
            catch (Exception)
            {
                ShowResultParameters(false);

                if (dstNotSet)
                {
                    MessageDialogManager.ShowError(LanguageManager["TextGetDSTFailed"]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager["TextSetDSTFailed"]);
                }

                progressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.UpdateDST);
            }
            finally
            {
                // On every path where success is still false, including the early returns above,
                // this error is shown in addition to any specific message already displayed. The
                // catch block also shows it before finally runs.
                if (!success)
                {
                    if (dstNotSet)
                    {
                        MessageDialogManager.ShowError(LanguageManager["TextGetDSTFailed"]);
                    }
                    else
                    {
                        MessageDialogManager.ShowError(LanguageManager["TextSetDSTFailed"]);
                    }
                }

                progressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.UpdateDST);
            }
        }

        /// <summary>
        /// Publishes the DST outcome as UpdateDSTResultParameter. An earlier result, if present, is
        /// fetched first, and then a new parameter carrying success is added.
        /// </summary>
        private void ShowResultParameters(bool success)
        {
            if (ParameterManager.ExistsParameter<UpdateDSTResultParameter>())
            {
                var parameter = ParameterManager.GetParameter<UpdateDSTResultParameter>();
            }

            ParameterManager.AddParameter(new UpdateDSTResultParameter(success));
        }

        /// <summary>
        /// Builds a hand-in for the key's current hand-out, timestamped now and with the localized
        /// revoked text. MarkKeyAsBroken uses it to hand a key in before it is marked broken.
        /// </summary>
        private HandIn CreateHandIn(ElectronicKey electronicKey)
        {
            return new HandIn()
            {
                IDSystem = electronicKey.IDSystem,
                CreationDateTime = DateTime.Now,
                IDHandOut = electronicKey.IDHandOut,
                HandInText = LanguageManager["TextKeyRevoked"],
            };
        }

        /// <summary>
        /// Marks the key Lost inside one database scope. Within that scope it also copies house
        /// accesses to a replacement, copies validity and schedule when the replacement is in the
        /// port, and saves the replacement. After the commit, it copies dynamic-key accesses for a
        /// dynamic replacement and processes the selected cylinders with IssueKeyLost. Those later
        /// steps run outside the scope, unlike in the broken task, where the dynamic copy runs
        /// before the commit.
        /// </summary>
        private void ChangeElectronicKeyLostStatusTask(
            ElectronicKey electronicKey,
            ElectronicKey keyToCopyAccesses,
            bool copyAccesses, bool copyValidity, bool copySchedule, 
            BrokenLostNotesParameter brokenLostNotesParameter,
            SelectedKeyLostCylinderListParameter selectedCylinderLostListParameter,
            bool keyCanBeReachedFromPDToCopyAccesses)
        {
            try
            {
                var keyScheduleUtils = new KeyScheduleUtils();

                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    ProgressViewActions.SetProgressViewText(
                        ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                        LanguageManager["TextChangingElectronicKeyStatus"], "");

                    // The status change is recorded before Status is set and saved, and both
                    // happen inside the same scope.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(electronicKey, DateTime.Now, KeyStatus.Lost,
                        brokenLostNotesParameter.Notes);
                    
                    electronicKey.Status = KeyStatus.Lost;

                    ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);

                    if (keyToCopyAccesses != null)
                    {
                        CopyKeyHouseAccesses(electronicKey, keyToCopyAccesses);
                    }

                    // Validity is copied only to a replacement in the port. The system key and the
                    // key in the port are authenticated again first, and a failure throws, which
                    // rolls back the scope through the catch.
                    if (keyToCopyAccesses != null && keyCanBeReachedFromPDToCopyAccesses && copyValidity)
                    {
                        ProgressViewActions.SetProgressViewText(
                            ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                            LanguageManager["TextInitializingElectronicKey"], "");

                        var authentication = ServiceLocator.Current
                            .GetService<IAuthenticationActions>();

                        if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                        {
                            throw new Exception("FailedToAuthenticateWithSystemKey");
                        }

                        if (authentication.AuthenticateIndirect(
                            CLIQAPIPDPort.Key,
                            true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                        {
                            throw new Exception("TextCannotPerformThisActionUsingAnUnauthorizedKey");
                        }

                        keyToCopyAccesses.ValidityMode = electronicKey.ValidityMode;
                        keyToCopyAccesses.ValidityFrom = electronicKey.ValidityFrom;
                        keyToCopyAccesses.ValidityTo = electronicKey.ValidityTo;
                    }

                    // When the replacement is in the port and either flag is set, this block runs,
                    // so with copyValidity set the keys are authenticated a second time. With
                    // copySchedule false nothing is changed here. For example, a reachable dynamic
                    // replacement with only copyValidity set keeps its own schedule.
                    if (keyToCopyAccesses != null && keyCanBeReachedFromPDToCopyAccesses &&
                        (copySchedule || copyValidity))
                    {
                        bool canSafelyCopyAccess = true;

                        var firmwareUtils = new CLIQFirmwareUtils();

                        var authentication = ServiceLocator.Current
                            .GetService<IAuthenticationActions>();

                        if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                        {
                            throw new Exception("FailedToAuthenticateWithSystemKey");
                        }

                        if (authentication.AuthenticateIndirect(
                            CLIQAPIPDPort.Key,
                            true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                        {
                            throw new Exception("TextCannotPerformThisActionUsingAnUnauthorizedKey");
                        }

                        if (copySchedule)
                        {
                            ProgressViewActions.SetProgressViewText(
                                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                                LanguageManager["TextCopyingSchedule"], "");

                            // Schedules are cloned only when CanCloneSchedules accepts both keys'
                            // firmware; otherwise the user is told and the schedule is left alone.
                            if (!firmwareUtils.CanCloneSchedules(electronicKey, keyToCopyAccesses))
                            {
                                MessageDialogManager.ShowInformation(LanguageManager["TextCannotCopyScheduleOfFirmwareAboveSmall"]);

                                canSafelyCopyAccess = false;
                            }

                            if (canSafelyCopyAccess)
                            {
                                keyToCopyAccesses.UseSchedule = electronicKey.UseSchedule;
                                keyToCopyAccesses.ScheduleMode = electronicKey.ScheduleMode;

                                // The switch uses the mode just copied from the broken key and
                                // clones that key's ScheduleData. The cast requires the stored
                                // data to match the mode, and an unknown mode throws.
                                switch (keyToCopyAccesses.ScheduleMode)
                                {
                                    case KeyScheduleMode.Standard:
                                        KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)electronicKey.ScheduleData;
                                        keyToCopyAccesses.ScheduleData = keyStandardSchedule.CloneEntity();
                                        break;
                                    case KeyScheduleMode.Advanced:
                                        KeyAdvancedSchedule keyAdvancedSchedule = (KeyAdvancedSchedule)electronicKey.ScheduleData;
                                        keyToCopyAccesses.ScheduleData = keyAdvancedSchedule.CloneEntity();
                                        break;
                                    default:
                                        throw new Exception("TextKeyScheduleMode");
                                }
                            }
                        }
                    }
                    else if ((keyToCopyAccesses != null) && (keyToCopyAccesses.DeviceType != KeyDeviceType.NormalKey) && (electronicKey.ValidityMode != KeyValidityMode.Never))
                    {
                        keyToCopyAccesses.UseSchedule = false;
                        keyToCopyAccesses.ScheduleMode = KeyScheduleMode.Standard;
                        keyToCopyAccesses.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                    }

                    // The replacement is saved whenever one was chosen, whether or not any field
                    // changed.
                    if (keyToCopyAccesses != null)
                    {
                        ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(keyToCopyAccesses);
                    }

                    scope?.Complete();
                }

                if (keyToCopyAccesses != null)
                {
                    // Dynamic replacements get their accesses copied after the commit. A key in
                    // the port uses the variant that also raises access-change events; otherwise
                    // the general variant runs.
                    if (keyToCopyAccesses.DeviceType == KeyDeviceType.DynamicKey)
                    {
                        if (keyCanBeReachedFromPDToCopyAccesses)
                        {
                            CopyDynamicKeyAccessesForReplacementKeyInsertedInPD(electronicKey, keyToCopyAccesses, 
                                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost);
                        }
                        else
                        {
                            CopyDynamicKeyAccessesForReplacementKeyInGeneral(electronicKey, keyToCopyAccesses);
                        }
                    }
                }

                // Null when the key was not programmed, so IssueKeyLost runs only for cylinders
                // the user selected in MarkKeyAsLost.
                if (selectedCylinderLostListParameter != null)
                {
                    IssueKeyLost(electronicKey, selectedCylinderLostListParameter.KeyLostCylinderList);
                }
            }
            catch (Exception ex)
            {
                // An error dialog is shown, then the exception is handed to the progress view
                // under the lost task ID. The view is closed here and again in finally.
                MessageDialogManager.ShowError(LanguageManager["TextThereWasAProblemMarkingElectronicKeyAsBroken"]);
                ProgressViewActions.ThrowProgressException(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost, ex);
                ProgressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost);
            }
            finally
            {
                ProgressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost);
            }
        }

        /// <summary>
        /// Marks the key Broken and updates any replacement in a single database scope. Unlike the
        /// lost task, the dynamic-key access copy runs before Complete, and the replacement is
        /// saved only when its validity or schedule actually changed, which is tracked in
        /// updateKeyToCopyAccesses.
        /// </summary>
        private void ChangeElectronicKeyBrokenLostStatusTask(
            ElectronicKey electronicKey,
            ElectronicKey keyToCopyAccesses,
            bool copyAccesses, bool copyValidity, bool copySchedule,
            BrokenLostNotesParameter brokenLostNotesParameter,
            bool keyCanBeReachedFromPDToCopyAccesses)
        {
            try
            {
                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    ProgressViewActions.SetProgressViewText(
                        ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken,
                        LanguageManager["TextChangingElectronicKeyStatus"], "");

                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(electronicKey, DateTime.Now, KeyStatus.Broken,
                        brokenLostNotesParameter.Notes);

                    electronicKey.Status = KeyStatus.Broken;

                    var keyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    keyService.UpdateElectronicKey(electronicKey);

                    // Becomes true only when validity or schedule fields of the replacement are
                    // assigned. CopyKeyHouseAccesses and the dynamic access copy do not set it.
                    bool updateKeyToCopyAccesses = false;

                    if (keyToCopyAccesses != null)
                    {
                        CopyKeyHouseAccesses(electronicKey, keyToCopyAccesses);
                    }

                    // Same validity copy as in the lost task: the replacement must be in the port,
                    // copyValidity must be set, and authentication failures throw.
                    if (keyToCopyAccesses != null && keyCanBeReachedFromPDToCopyAccesses && copyValidity)
                    {
                        ProgressViewActions.SetProgressViewText(
                         ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken,
                         LanguageManager["TextInitializingElectronicKey"], "");

                        var authentication = ServiceLocator.Current
                            .GetService<IAuthenticationActions>();

                        if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                        {
                            throw new Exception("FailedToAuthenticateWithSystemKey");
                        }

                        if (authentication.AuthenticateIndirect(
                            CLIQAPIPDPort.Key,
                            true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                        {
                            throw new Exception("TextCannotPerformThisActionUsingAnUnauthorizedKey");
                        }

                        keyToCopyAccesses.ValidityMode = electronicKey.ValidityMode;
                        keyToCopyAccesses.ValidityFrom = electronicKey.ValidityFrom;
                        keyToCopyAccesses.ValidityTo = electronicKey.ValidityTo;

                        updateKeyToCopyAccesses = true;
                    }

                    // The schedule step runs only for a replacement in the port with at least one
                    // flag set, and both authentications repeat here.
                    if (keyToCopyAccesses != null && keyCanBeReachedFromPDToCopyAccesses &&
                        (copySchedule || copyValidity))
                    {
                        bool canSafelyCopyAccess = true;

                        var authentication = ServiceLocator.Current
                            .GetService<IAuthenticationActions>();

                        var firmwareUtils = new CLIQFirmwareUtils();
                        var keyScheduleUtils = new KeyScheduleUtils();

                        if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                        {
                            throw new Exception("FailedToAuthenticateWithSystemKey");
                        }

                        if (authentication.AuthenticateIndirect(
                            CLIQAPIPDPort.Key,
                            true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                        {
                            throw new Exception("TextCannotPerformThisActionUsingAnUnauthorizedKey");
                        }

                        if (copySchedule)
                        {
                            ProgressViewActions.SetProgressViewText(
                                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken,
                                LanguageManager["TextCopyingSchedule"], "");

                            if (!firmwareUtils.CanCloneSchedules(electronicKey, keyToCopyAccesses))
                            {
                                MessageDialogManager.ShowInformation(LanguageManager["TextCannotCopyScheduleOfFirmwareAboveSmall"]);

                                canSafelyCopyAccess = false;
                            }

                            if (canSafelyCopyAccess)
                            {
                                keyToCopyAccesses.UseSchedule = electronicKey.UseSchedule;
                                keyToCopyAccesses.ScheduleMode = electronicKey.ScheduleMode;

                                switch (keyToCopyAccesses.ScheduleMode)
                                {
                                    case KeyScheduleMode.Standard:
                                        KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)electronicKey.ScheduleData;
                                        keyToCopyAccesses.ScheduleData = keyStandardSchedule.CloneEntity();
                                        break;
                                    case KeyScheduleMode.Advanced:
                                        KeyAdvancedSchedule keyAdvancedSchedule = (KeyAdvancedSchedule)electronicKey.ScheduleData;
                                        keyToCopyAccesses.ScheduleData = keyAdvancedSchedule.CloneEntity();
                                        break;
                                    default:
                                        throw new Exception("TextKeyScheduleMode");
                                }

                                updateKeyToCopyAccesses = true;
                            }
                        }
                        else
                        {
                            if ((keyToCopyAccesses.DeviceType != KeyDeviceType.NormalKey) && (electronicKey.ValidityMode != KeyValidityMode.Never))
                            {
                                keyToCopyAccesses.UseSchedule = false;
                                keyToCopyAccesses.ScheduleMode = KeyScheduleMode.Standard;
                                keyToCopyAccesses.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();

                                updateKeyToCopyAccesses = true;
                            }
                        }
                    }

                    if (keyToCopyAccesses != null)
                    {
                        // The dynamic access copy runs inside the scope, so a failure there rolls
                        // back the Broken status as well.
                        if (keyToCopyAccesses.DeviceType == KeyDeviceType.DynamicKey)
                        {
                            if (keyCanBeReachedFromPDToCopyAccesses)
                            {
                                CopyDynamicKeyAccessesForReplacementKeyInsertedInPD(electronicKey, keyToCopyAccesses, 
                                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken);
                            }
                            else
                            {
                                CopyDynamicKeyAccessesForReplacementKeyInGeneral(electronicKey, keyToCopyAccesses);
                            }
                        }
                    }

                    if (updateKeyToCopyAccesses)
                    {
                        keyService.UpdateElectronicKey(keyToCopyAccesses);
                    }

                    scope?.Complete();
                }
            }
            catch (Exception ex)
            {
                MessageDialogManager.ShowError(LanguageManager["TextThereWasAProblemMarkingElectronicKeyAsBroken"]);
                ProgressViewActions.ThrowProgressException(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken, ex);
                ProgressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken);
            }
            finally
            {
                ProgressViewActions.CloseViewProgress(
                    ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsBroken);
            }
        }

        /// <summary>
        /// Copies validity and the UseSchedule flag from sourceKey to the targetKey object and
        /// writes that validity to the key in the Key port, after both authentications and a
        /// firmware version update. Only the device is written; the database record is not saved
        /// here.
        /// </summary>
        private void SetKeyValidityTask(
            ElectronicKey sourceKey, 
            ElectronicKey targetKey)
        {
            ProgressViewActions.SetProgressViewText(
                ViewProgressTasks.ViewProgressTaskIDs.CopyElectronicKey,
                LanguageManager["TextInitializingElectronicKey"], "");
            
            var authentication = ServiceLocator.Current
                .GetService<IAuthenticationActions>();

            if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                throw new Exception("FailedToAuthenticateWithSystemKey");
            }

            if (authentication.AuthenticateIndirect(
                CLIQAPIPDPort.Key,
                true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
            {
                throw new Exception("TextCannotPerformThisActionUsingAnUnauthorizedKey");
            }

            ServiceLocator.Current.GetService<IFirmwareActions>().UpdateFirmwareVersionIfNeeded(targetKey);

            //Save all the data before updating the target key
            targetKey.ValidityMode = sourceKey.ValidityMode;
            targetKey.ValidityFrom = sourceKey.ValidityFrom;
            targetKey.ValidityTo = sourceKey.ValidityTo;
            targetKey.UseSchedule = sourceKey.UseSchedule;

            // A normal key cannot hold FromTo validity, so the target is changed to Always with no
            // dates and the user is told. For example, a dynamic source valid FromTo copied to a
            // normal target is written as Always.
            if (sourceKey.ValidityMode == KeyValidityMode.FromTo)
            {
                if (targetKey.DeviceType == KeyDeviceType.NormalKey)
                {
                    targetKey.ValidityMode = KeyValidityMode.Always;
                    targetKey.ValidityFrom = null;
                    targetKey.ValidityTo = null;

                    MessageDialogManager.ShowInformation(LanguageManager["TextCannotCopyValidityFromDynamicKeyToNormalKey"]);
                }
            }

            ServiceLocator.Current.GetService<ICLIQAPI>().
                Time.SetKeyValidity(CLIQAPIPDPort.Key,
                    targetKey.ValidityMode, targetKey.ValidityFrom, targetKey.ValidityTo);
        }

        /// <summary>
        /// Copies validity to a dynamic target by way of a controller job instead of a direct
        /// device write. A pending Validity/UpdateValidity job for the target is reused. A job
        /// already SentToController throws, so validity cannot change while the controller holds
        /// it.
        /// </summary>
        private void UpdateKeyValidityTask(
            ElectronicKey sourceKey,
            ElectronicKey targetKey)
        {
            bool createUpdateValidityJob = true;

            var currentValidityJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>()
                .GetDynamicKeyJob(targetKey.IDSystem, targetKey.ID, Types.Jobs.JobType.Validity, Types.Jobs.JobReason.UpdateValidity);

            if (currentValidityJob != null)
            {
                if (currentValidityJob.Status == Types.Jobs.JobStatus.SentToController)
                {
                    throw new Exception("TextCannotCopyValidityWithJobSentToController");
                }

                createUpdateValidityJob = false;
            }

            var jobActions = ServiceLocator.Current.GetService<IJobActions>();

            // The target's original validity is captured before the fields below are overwritten.
            // Moving this line after the assignments would store the new values as the original.
            var extraDataOriginalValidity = new JobExtraDataOriginalValidity(targetKey);

            targetKey.ValidityMode = sourceKey.ValidityMode;
            targetKey.ValidityFrom = sourceKey.ValidityFrom;
            targetKey.ValidityTo = sourceKey.ValidityTo;
            targetKey.UseSchedule = sourceKey.UseSchedule;

            // A new job is created only when none was pending. The existing job keeps the snapshot
            // it was created with.
            if (createUpdateValidityJob)
            {
                jobActions.CreateElectronicKeyUpdateValidityJob(
                    targetKey, Types.Jobs.JobType.Validity, Types.Jobs.JobReason.UpdateValidity,
                    extraDataOriginalValidity.Serialize());
            }
        }

        /// <summary>
        /// Copies the schedule to a dynamic target through a Schedule/UpdateSchedule job, following
        /// the same rules as UpdateKeyValidityTask: reuse a pending job, throw if one is
        /// SentToController. It then updates the target's JobElementStatus so views can mark it as
        /// pending.
        /// </summary>
        private void UpdateKeyScheduleTask(
            ElectronicKey sourceKey, 
            ElectronicKey targetKey,
            bool copySchedule)
        {
            bool createUpdateScheduleJob = true;

            var currentScheduleJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>()
                .GetDynamicKeyJob(targetKey.IDSystem, targetKey.ID, Types.Jobs.JobType.Schedule, Types.Jobs.JobReason.UpdateSchedule);

            if (currentScheduleJob != null)
            {
                if (currentScheduleJob.Status == Types.Jobs.JobStatus.SentToController)
                {
                    throw new Exception(
                        "TextCannotCopyScheduleWithJobSentToController");
                }
                else
                {
                    createUpdateScheduleJob = false;
                }
            }

            if (createUpdateScheduleJob)
            {
                // The original schedule is captured only when a new job is created, and before the
                // schedule fields change below.
                var extraDataOriginalSchedule = new JobExtraDataOriginalSchedule(targetKey);

                ServiceLocator.Current.GetService<IJobActions>().
                    CreateElectronicKeyUpdateScheduleJob(
                        targetKey, Types.Jobs.JobType.Schedule, Types.Jobs.JobReason.UpdateSchedule, 
                        extraDataOriginalSchedule.Serialize());
            }

            bool canSafelyCopyAccess = true;

            var firmwareUtils = new CLIQFirmwareUtils();
            var keyScheduleUtils = new KeyScheduleUtils();

            if (copySchedule)
            {
                if (!firmwareUtils.CanCloneSchedules(sourceKey, targetKey))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["TextCannotCopyScheduleOfFirmwareAboveSmall"]);

                    canSafelyCopyAccess = false;
                }

                if (canSafelyCopyAccess)
                {
                    targetKey.UseSchedule = sourceKey.UseSchedule;
                    targetKey.ScheduleMode = sourceKey.ScheduleMode;

                    switch (targetKey.ScheduleMode)
                    {
                        case KeyScheduleMode.Standard:
                            KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)sourceKey.ScheduleData;
                            targetKey.ScheduleData = keyStandardSchedule.CloneEntity();
                            break;
                        case KeyScheduleMode.Advanced:
                            KeyAdvancedSchedule keyAdvancedSchedule = (KeyAdvancedSchedule)sourceKey.ScheduleData;
                            targetKey.ScheduleData = keyAdvancedSchedule.CloneEntity();
                            break;
                        default:
                            throw new Exception("TextKeyScheduleMode");
                    }
                }
            }
            else
            {
                // With no schedule copy, a non-normal target whose source validity is not Never is
                // reset to a full-access standard schedule with UseSchedule off.
                if ((targetKey.DeviceType != KeyDeviceType.NormalKey) && (sourceKey.ValidityMode != KeyValidityMode.Never))
                {
                    targetKey.UseSchedule = false;
                    targetKey.ScheduleMode = KeyScheduleMode.Standard;
                    targetKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                }
            }

            // The target becomes CurrentDynamicKeyPending only when it is the key being edited in
            // the lockchart. No key being edited, or another key being edited, both give
            // DynamicKeyPending.
            if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
            {
                UpdateJobElementStatusIfNeeded(targetKey, Types.Jobs.JobElementStatus.DynamicKeyPending);
            }
            else if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == targetKey.ID)
            {
                UpdateJobElementStatusIfNeeded(targetKey, Types.Jobs.JobElementStatus.CurrentDynamicKeyPending);
            }
            else
            {
                UpdateJobElementStatusIfNeeded(targetKey, Types.Jobs.JobElementStatus.DynamicKeyPending);
            }
        }

        /// <summary>
        /// Reads the audit trail from the key in the Key port with the given filter, converts it to
        /// model items, and replaces the stored trail for this key in one async transaction scope.
        /// StartSavingAuditTrailsMessage is processed first and FinishSavingAuditTrailsMessage in
        /// finally, so the pair is always balanced. On success it adds
        /// ReadKeyAuditTrailSuccessParameter.
        /// </summary>
        private void ReadElectronicKeyAuditTrailTask(
            ElectronicKey electronicKey, AuditTrailFilterInformation auditTrailFilter)
        {
            LogManager.LogTechnical("ActionsElectronicKeys.ReadElectronicKeyAuditTrailTask: Start");

            var auditTrailKeysService = ServiceLocator.Current.GetService<IAuditTrailKeysService>();
            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            try
            {
                MessageManager.Process<StartSavingAuditTrailsMessage>(new StartSavingAuditTrailsMessage());

                ProgressViewActions.SetProgressViewBarMode(
                       ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail,
                       true, true);

                LogManager.LogTechnical("ActionsElectronicKeys.ReadElectronicKeyAuditTrailTask.ReadAuditTrail.Begin");

                // The callback lets the read stop early: it returns true once cancel is requested
                // for the ReadKeyAuditTrail progress task.
                var auditTrailItems = CLIQAPI.AuditTrails.ReadKeyAuditTrail(
                    ElvoTor.CLIQApi.Types.CLIQAPIPDPort.Key, auditTrailFilter,
                    () => 
                    {
                        if (ProgressViewActions.IsCancelRequested(ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail))
                        {
                            return true;
                        }

                        return false;
                    });

                // A null result ends the method; the cancellation message is shown only if cancel
                // was actually requested. The finally block still closes the view and processes
                // the finish message.
                if (auditTrailItems == null)
                {
                    if (ProgressViewActions.IsCancelRequested(ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail))
                    {
                        LogManager.LogTechnical("ActionsElectronicKeys.ReadElectronicKeyAuditTrailTask.CancelDetected.Begin");

                        MessageDialogManager.ShowInformation(LanguageManager["TextReadAuditTrailWasCanceled"]);
                    }

                    return;
                }

                var modelItems = CreateAuditTrailList(electronicKey, auditTrailItems);

                int length = modelItems.Count;

                ProgressViewActions.SetProgressViewBarMode(
                       ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail,
                       true, false);

                ProgressViewActions.SetProgressViewProgressBarData(
                        ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail,
                        1, length, 0);

                string textSavingAuditTrail = LanguageManager["TextSavingAuditTrail"];

                // The old trail is deleted and the new one inserted in the same scope. Cancelling
                // during the inserts skips Complete, so the stored trail is not left half replaced
                // when a scope exists.
                using (var transaction = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    auditTrailKeysService.DeleteKeyAuditTrail(electronicKey);

                    LogManager.LogTechnical("ElectronicKeyActions.ReadAuditTrail.CreateAuditTrails.Insert: Start");
                    for (int index = 0; index < length; index++)
                    {
                        // CancelIfNeeded ends the loop by throwing, which lands in the
                        // OperationCanceledException handler below.
                        ProgressViewActions.CancelIfNeeded(
                            ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail);

                        // The text is filled with the 1-based item number and the total; for
                        // example, the third of 40 items gives arguments "3" and "40", and the bar
                        // moves to 3.
                        ProgressViewActions.SetProgressViewTextAndProgressBarData(
                                ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail,
                                string.Format(textSavingAuditTrail, (index + 1).ToString(), length.ToString()),
                                1, length, index + 1);

                        var auditTrailKeyItem = auditTrailKeysService.CreateAuditTrailItem(modelItems[index]);
                    }

                    // The saving timestamp is updated only after every item is inserted, inside
                    // the same scope.
                    electronicKey.LastAuditTrailSavingDateTime = DateTime.Now;
                    electronicKeysService.UpdateElectronicKey(electronicKey);

                    transaction?.Complete();
                }

                MessageDialogManager.ShowInformation(LanguageManager["TextAuditTrailHasBeenSaved"]);

                ParameterManager.AddParameter(new ReadKeyAuditTrailSuccessParameter());
                LogManager.LogTechnical("ActionsElectronicKeys.ReadElectronicKeyAuditTrailTask: End");
                 
            }
            catch (OperationCanceledException)
            {
                LogManager.LogTechnical("ElectronicKeyActions.ReadAuditTrail: CancellationToken detected.");

                MessageDialogManager.ShowInformation(LanguageManager["TextReadAuditTrailWasCanceled"]);

                ProgressViewActions.CloseViewProgress(
                         ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                MessageDialogManager.ShowError(LanguageManager["TextAnUnexceptedErrorOccurredDuringReadAuditTrail"]);

                ProgressViewActions.CloseViewProgress(
                         ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail);
            }
            finally
            {
                MessageManager.Process<FinishSavingAuditTrailsMessage>(new FinishSavingAuditTrailsMessage());

                ProgressViewActions.CloseViewProgress(
                         ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail);
            }
        }

        /// <summary>
        /// Returns the same cancel check as the callback passed to ReadKeyAuditTrail.
        /// </summary>
        private bool progressViewCancelChecker()
        {
            if (ProgressViewActions.IsCancelRequested(ViewProgressTasks.ViewProgressTaskIDs.ReadKeyAuditTrail))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts each device event into a KeyAuditTrailItem in the same order; an empty input
        /// gives an empty list.
        /// </summary>
        private List<KeyAuditTrailItem> CreateAuditTrailList(ElectronicKey electronicKey, 
            List<CLIQAPIAuditTrailEventInformation> auditTrailItems)
        {
            var keyAuditTrail = new List<KeyAuditTrailItem>();

            int length = auditTrailItems.Count;

            for (int index = 0; index < length; index++)
            {
                var keyAuditTrailItem = CreateAuditTrail(electronicKey, auditTrailItems[index]);

                keyAuditTrail.Add(keyAuditTrailItem);
            }

            return keyAuditTrail;
        }

        /// <summary>
        /// Maps one device event to a stored item. The event's FCode decides which record the event
        /// points to: a C-key, a remote PD, or otherwise a cylinder looked up by group and UID.
        /// When the lookup finds nothing, the cylinder and remote PD IDs keep the new object's
        /// default values, while an unknown Level3 C-key gets the fixed IDCKey 100000.
        /// </summary>
        private KeyAuditTrailItem CreateAuditTrail(
            ElectronicKey electronicKey, 
            CLIQAPIAuditTrailEventInformation auditTrailEvent)
        {
            var keyAuditTrail = new KeyAuditTrailItem();

            keyAuditTrail.IDSystem = electronicKey.IDSystem;

            // For Level3CKey events the C-key is found by system, group and UID; the cylinder ID
            // is 0.
            if (auditTrailEvent.FCode == CLIQAPIFCode.Level3CKey)
            {
                keyAuditTrail.IDCylinder = 0;

                var cKeyReference = CKeysService.GetCKeyByCLIQOIdentity(
                    electronicKey.IDSystem,
                    auditTrailEvent.Group, auditTrailEvent.UID);

                if (cKeyReference != null)
                {
                    keyAuditTrail.IDCKey = cKeyReference.ID;
                }
                else
                {
                    keyAuditTrail.IDCKey = 100000;
                }
            }
            else if (auditTrailEvent.FCode == CLIQAPIFCode.AAKeyAES ||
                auditTrailEvent.FCode == CLIQAPIFCode.AAKeyDES)
            {
                keyAuditTrail.IDCylinder = 0;
                keyAuditTrail.IDCKey = 100001;
            }
            else if (auditTrailEvent.FCode == CLIQAPIFCode.CSoftware)
            {
                keyAuditTrail.IDCylinder = 0;
                keyAuditTrail.IDCKey = 100002;
            }
            else if (auditTrailEvent.FCode == CLIQAPIFCode.WallPD ||
                auditTrailEvent.FCode == CLIQAPIFCode.MobilePD)
            {
                keyAuditTrail.IDCKey = 0;
                keyAuditTrail.IDCylinder = 0;
                var remotePD = RemotePDsService.GetRemotePDByGRUID(
                    electronicKey.IDSystem,
                    auditTrailEvent.Group, auditTrailEvent.UID);

                if (remotePD != null)
                {
                    keyAuditTrail.IDRemotePD = remotePD.ID;                    
                }
            }
            else
            {
                // Every other FCode is treated as a cylinder event, with the C-key and remote PD
                // IDs zeroed explicitly.
                keyAuditTrail.IDCKey = 0;
                keyAuditTrail.IDRemotePD = 0;

                var cylinder = CylindersService.GetCylinderByCLIQIdentity(
                    electronicKey.IDSystem,
                    auditTrailEvent.Group, auditTrailEvent.UID);

                if (cylinder != null)
                {
                    keyAuditTrail.IDCylinder = cylinder.ID;
                }
            }

            // Key ID, time, command and result are copied for every branch.
            keyAuditTrail.IDElectronicKey = electronicKey.ID;
            keyAuditTrail.DateTime = auditTrailEvent.DateTime;
            keyAuditTrail.Command = auditTrailEvent.Command;
            keyAuditTrail.CommandResult = auditTrailEvent.CommandResult;

            return keyAuditTrail;
        }

        /// <summary>
        /// Copies a dynamic source key's accesses onto a replacement that is in the Key port, one
        /// cylinder side at a time. It uses the copy transition and raises an access-change event
        /// for each side written. The target's access row is saved once after all cylinders. Any
        /// exception shows an error and is replaced by
        /// ProgramDynamicKeyAccessesForReplacementKeyException, so the caller's catch sees that
        /// type.
        /// </summary>
        private void CopyDynamicKeyAccessesForReplacementKeyInsertedInPD(ElectronicKey copyFromKey, 
            ElectronicKey copyToKey, string progressTaskID)
        {
            try
            {
                var singleUtils = new CylinderUtils();
                var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                var accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                var cylinders = cylindersService.GetCylindersBySystem(copyFromKey.IDSystem);
                var copyFromAccesses = accessesService.GetAccessesByID(copyFromKey.IDSystem,
                    Types.Accesses.AccessesKeyType.ElectronicKey, copyFromKey.ID);

                var copyToAccesses = accessesService.GetAccessesByID(copyToKey.IDSystem,
                    Types.Accesses.AccessesKeyType.ElectronicKey, copyToKey.ID);

                // Transition takes the source's access type and the target's current one, and
                // returns the value to store for the target.
                var lockchartTranstion = new LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition();

                int cylinderLength = cylinders.Count;
                for (int cylinderIndex = 0; cylinderIndex < cylinderLength; cylinderIndex++)
                {
                    var cylinder = cylinders[cylinderIndex];

                    var copyFromAccessType = copyFromAccesses.GetAccess(cylinder.AccessesIndex);
                    var copyToAccessType = copyToAccesses.GetAccess(cylinder.AccessesIndex);

                    AccessType copyFromAccessTypeA = copyFromAccessType.A;
                    AccessType currentAccessTypeA = copyToAccessType.A;

                    //Change A 
                    if (singleUtils.IsSingle(cylinder))
                    {
                        // A side is written only when it is in Functional programming mode with a
                        // non-zero BRISANIAGroup and CLIQUID. Other sides keep the target's
                        // existing access.
                        if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional &&
                                    cylinder.BRISANIAGroupA != 0 && cylinder.CLIQUIDA != 0)
                        {
                            AccessType accessTypes = lockchartTranstion.Transition(copyFromAccessTypeA, currentAccessTypeA);
                            copyToAccesses.SetAccessA(cylinder.AccessesIndex, accessTypes);

                            GenerateDynamicModuleAccessChangedEvent(
                                copyToKey, cylinder,
                                ElvoTor.Types.Lockchart.LockchartAccessSide.Both,
                                copyFromAccessTypeA, currentAccessTypeA, accessTypes);
                        }
                    }
                    else
                    {
                        // Double cylinders go through side 1 (A) and side 2 (B). The transition is
                        // computed for each side, but stored only when that side passes the check
                        // below.
                        for (int side = 1; side <= 2; side++)
                        {
                            AccessType sideAccessTypeFrom = copyFromAccessTypeA;
                            AccessType sideAccessTypeTo = currentAccessTypeA;
                            if (side == 2)
                            {
                                sideAccessTypeFrom = copyFromAccessType.B;
                                sideAccessTypeTo = copyToAccessType.B;
                            }

                            AccessType accessTypes = lockchartTranstion.Transition(sideAccessTypeFrom, sideAccessTypeTo);

                            if (side == 1)
                            {
                                if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional &&
                                    cylinder.BRISANIAGroupA != 0 && cylinder.CLIQUIDA != 0)
                                {
                                    copyToAccesses.SetAccessA(cylinder.AccessesIndex, accessTypes);

                                    // The event gets the source value as currentAccess, the
                                    // target's earlier value as previousAccess, and the stored
                                    // result as newAccess.
                                    GenerateDynamicModuleAccessChangedEvent(
                                        copyToKey, cylinder,
                                            ElvoTor.Types.Lockchart.LockchartAccessSide.A,
                                            sideAccessTypeFrom, sideAccessTypeTo, accessTypes);
                                }
                            }
                            else
                            {
                                if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional &&
                                    cylinder.BRISANIAGroupB != 0 && cylinder.CLIQUIDB != 0)
                                {
                                    copyToAccesses.SetAccessB(cylinder.AccessesIndex, accessTypes);

                                    GenerateDynamicModuleAccessChangedEvent(
                                        copyToKey, cylinder,
                                            ElvoTor.Types.Lockchart.LockchartAccessSide.B,
                                            sideAccessTypeFrom, sideAccessTypeTo, accessTypes);
                                }
                            }                        
                        }
                    }                    
                }

                accessesService.UpdateAccesses(copyToAccesses);
            }
            catch
            {
                MessageDialogManager.ShowError(LanguageManager["TextProgramDynamicKeyAccessesForReplacementKeyFailed"]);
                throw new ProgramDynamicKeyAccessesForReplacementKeyException();
            }
        }

        /// <summary>
        /// Copies dynamic-key accesses for a replacement that is not in the Key port. It uses a
        /// transition that also receives the cylinder, target key and side, and raises no events.
        /// It has no catch, so a failure goes to the calling task's handler, and in the broken task
        /// that rolls back the scope.
        /// </summary>
        private void CopyDynamicKeyAccessesForReplacementKeyInGeneral(
            ElectronicKey copyFromKey, ElectronicKey copyToKey)
        {
            var singleUtils = new CylinderUtils();
            var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            var cylinders = cylindersService.GetCylindersBySystem(copyFromKey.IDSystem);
            var copyFromAccesses = accessesService.GetAccessesByID(copyFromKey.IDSystem,
                Types.Accesses.AccessesKeyType.ElectronicKey, copyFromKey.ID);

            var copyToAccesses = accessesService.GetAccessesByID(copyToKey.IDSystem,
                Types.Accesses.AccessesKeyType.ElectronicKey, copyToKey.ID);

            var lockchartTranstion = new LockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs();

            int cylinderLength = cylinders.Count;
            for (int cylinderIndex = 0; cylinderIndex < cylinderLength; cylinderIndex++)
            {
                var cylinder = cylinders[cylinderIndex];

                var copyFromAccessType = copyFromAccesses.GetAccess(cylinder.AccessesIndex);
                var copyToAccessType = copyToAccesses.GetAccess(cylinder.AccessesIndex);

                AccessType copyFromAccessTypeA = copyFromAccessType.A;
                AccessType currentAccessTypeA = copyToAccessType.A;

                //Change A 
                if (singleUtils.IsSingle(cylinder))
                {
                    if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional &&
                                cylinder.BRISANIAGroupA != 0 && cylinder.CLIQUIDA != 0)
                    {
                        AccessType accessTypes = lockchartTranstion.Transition(copyFromAccessTypeA, currentAccessTypeA, 
                            cylinder, copyToKey, Types.Lockchart.LockchartAccessSide.A);
                        copyToAccesses.SetAccessA(cylinder.AccessesIndex, accessTypes);
                    }
                }
                else
                {
                    for (int side = 1; side <= 2; side++)
                    {
                        if (side == 1)
                        {
                            if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional &&
                                cylinder.BRISANIAGroupA != 0 && cylinder.CLIQUIDA != 0)
                            {
                                AccessType accessTypes = lockchartTranstion.Transition(copyFromAccessTypeA, currentAccessTypeA,
                                    cylinder, copyToKey, Types.Lockchart.LockchartAccessSide.A);
                                copyToAccesses.SetAccessA(cylinder.AccessesIndex, accessTypes);
                            }
                        }
                        else
                        {
                            // On side 2 the variables still named ...A are reassigned to the B
                            // values, so the transition below receives side B data.
                            copyFromAccessTypeA = copyFromAccessType.B;
                            currentAccessTypeA = copyToAccessType.B;

                            if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional &&
                                cylinder.BRISANIAGroupB != 0 && cylinder.CLIQUIDB != 0)
                            {
                                AccessType accessTypes = lockchartTranstion.Transition(copyFromAccessTypeA, currentAccessTypeA,
                                    cylinder, copyToKey, Types.Lockchart.LockchartAccessSide.B);
                                copyToAccesses.SetAccessB(cylinder.AccessesIndex, accessTypes);
                            }
                        }
                    }
                }
            }

            accessesService.UpdateAccesses(copyToAccesses);
        }

        /// <summary>
        /// Creates a controller job to read the key's audit trail. The filter comes from the
        /// options, and later flags replace earlier ones, so SpecificDates wins over SpecificLines,
        /// which wins over Complete.
        /// </summary>
        private void CreateElectronicKeyReadAuditTrailJob(ElectronicKey electronicKey,
            AuditTrailOptionsParameter auditTrailOptions, bool showResult = true)
        {
            JobExtraDataAuditTrailFilter auditTrailFilter = null;

            if (auditTrailOptions.Complete)
            {
                auditTrailFilter = new JobExtraDataAuditTrailFilter();
            }

            if (auditTrailOptions.SpecificLines)
            {
                auditTrailFilter = new JobExtraDataAuditTrailFilter(auditTrailOptions.AuditEventNumber);
            }

            if (auditTrailOptions.SpecificDates)
            {
                auditTrailFilter = new JobExtraDataAuditTrailFilter(
                    (DateTime?)auditTrailOptions.StartDate, (DateTime?)auditTrailOptions.EndDate);
            }

            ServiceLocator.Current.GetService<IJobActions>().CreateElectronicKeyReadAuditTrailJob(
                electronicKey, Types.Jobs.JobType.AuditTrail, Types.Jobs.JobReason.ReadAuditTrail,
                auditTrailFilter.Serialize());
        }
        
        /// <summary>
        /// The key's status is changed, and the notification sent, only when the value actually
        /// differs. This keeps views from getting repeated notices for the same state.
        /// </summary>
        private void UpdateJobElementStatusIfNeeded(
            ElectronicKey electronicKey, Types.Jobs.JobElementStatus jobElementStatus)
        {
            if (electronicKey.JobElementStatus != jobElementStatus)
            {
                electronicKey.JobElementStatus = jobElementStatus;
                MessageManager.Send<DynamicKeyJobElementStatusChangedMessage>(
                    new DynamicKeyJobElementStatusChangedMessage(electronicKey));
            }
        }

        /// <summary>
        /// Applies the cylinder edit-mode transition for the lost key to each selected cylinder
        /// side, advancing the lost progress bar per cylinder. An empty list sets the bar to 0 of 0
        /// and leaves the loop without changes.
        /// </summary>
        private void IssueKeyLost(ElectronicKey electronicKey, ObservableCollection<KeyLostAffectedCylinderItem> cylinderKeyLostList)
        {
            ProgressViewActions.SetProgressViewBarMode(
                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                true, false);

            string text = LanguageManager["TextProcessingLockingCylinderAccessX"];

            int cylinderLostCount = cylinderKeyLostList.Count;

            var lockchartTranstion = new LockchartAccessesElectronicKeyForCylinderEditModeTransition();

            ProgressViewActions.SetProgressViewText(
                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                string.Format(text, 0, cylinderLostCount), "");

            ProgressViewActions.SetProgressViewProgressBarData(
                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,0, cylinderLostCount, 0);

            for (int index = 0; index < cylinderLostCount; index++)
            {
                var lostCylinder = cylinderKeyLostList[index];

                ProgressViewActions.SetProgressViewTextAndProgressBarData(
                                ViewProgressTasks.ViewProgressTaskIDs.SetElectronicKeyAsLost,
                                string.Format(text, (index + 1), cylinderLostCount), 
                                0, cylinderLostCount, index + 1);

                lockchartTranstion.Transition(
                    lostCylinder.Cylinder, electronicKey, 
                    lostCylinder.CylinderSide, false);
            }
        }
        
        /// <summary>
        /// Runs the copy transition from the old key to the replacement for each InStock or
        /// Installed cylinder in the old key's system. Both access rows are loaded once and passed
        /// to every transition call.
        /// </summary>
        private void CopyKeyHouseAccesses(ElectronicKey electronicKey, ElectronicKey keyToCopyAccesses)
        {
            CylinderUtils singleUtils = new CylinderUtils();
            var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            var cylinders = cylindersService.GetCylindersBySystem(electronicKey.IDSystem);
            var accesses = accessesService.GetAccessesByID(electronicKey.IDSystem,
                Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);

            var accessesReplacement = accessesService.GetAccessesByID(keyToCopyAccesses.IDSystem,
                Types.Accesses.AccessesKeyType.ElectronicKey, keyToCopyAccesses.ID);

            var lockchartTranstion = new LockchartAccessesElectronicKeyForCopyAuthorizationsTransition();

            int cylinderLength = cylinders.Count;
            for (int cylinderIndex = 0; cylinderIndex < cylinderLength; cylinderIndex++)
            {
                var cylinder = cylinders[cylinderIndex];

                // Cylinders in any other status are skipped and keep the replacement's current
                // access.
                if (cylinder.Status != Types.Cylinders.CylinderStatus.InStock &&
                    cylinder.Status != Types.Cylinders.CylinderStatus.Installed)
                {
                    continue;
                }

                // A single cylinder is handled once with side Both; a double cylinder is handled
                // for side A and then side B.
                if (singleUtils.IsSingle(cylinder))
                {
                    lockchartTranstion.Transition(
                        cylinder,
                        Types.Lockchart.LockchartAccessSide.Both,
                        electronicKey, keyToCopyAccesses,
                        accesses, accessesReplacement);
                }
                else
                {
                    for (int side = 1; side <= 2; side++)
                    {
                        var lockchartAccessSide = Types.Lockchart.LockchartAccessSide.A;
                        if (side == 2)
                        {
                            lockchartAccessSide = Types.Lockchart.LockchartAccessSide.B;
                        }

                        lockchartTranstion.Transition(
                            cylinder,
                            lockchartAccessSide,
                            electronicKey, keyToCopyAccesses,
                            accesses, accessesReplacement);
                    }
                }
            }
        }
        
        /// <summary>
        /// Raises a dynamic-key access-change event for one cylinder side, based on the access
        /// groups of newAccess and currentAccess. Nothing is raised when newAccess equals
        /// previousAccess, or when the key is not a DynamicKey.
        /// </summary>
        private void GenerateDynamicModuleAccessChangedEvent(
            ElectronicKey key, Cylinder cylinder,
            ElvoTor.Types.Lockchart.LockchartAccessSide lockchartAccessSide,
            AccessType currentAccess,
            AccessType previousAccess, AccessType newAccess)
        {
            if (newAccess == previousAccess)
            {
                //There is no change, nothing to do here
                return;
            }

            if (key.DeviceType != KeyDeviceType.DynamicKey)
            {
                //We log only for dynamic keys
                return;
            }

            var eventActions = ServiceLocator.Current.GetService<IEventActions>();
            // If newAccess is in the ON group, a currentAccess in the OFF or Plus group raises
            // RemoveAccessRequired, and one in the Minus group raises SettingAccessCancelled. For
            // example, previous OFF_OFF, new ON_OFF and current Plus_ON give RemoveAccessRequired.
            switch (newAccess)
            {
                case AccessType.ON_OFF:
                case AccessType.ON_ON:
                case AccessType.ON_Minus:
                case AccessType.ON_Plus:
                    {
                        switch (currentAccess)
                        {
                            case AccessType.OFF_OFF:
                            case AccessType.OFF_ON:
                            case AccessType.OFF_Minus:
                            case AccessType.OFF_Plus:
                            case AccessType.Plus_OFF:
                            case AccessType.Plus_ON:
                            case AccessType.Plus_Minus:
                            case AccessType.Plus_Plus:
                                {
                                    eventActions.GenerateDynamicKeyAccessChangeEvent(key, DateTime.Now,
                                        ProgramContext.Current.Authentication.AuthenticatedCKey,
                                        cylinder.ID, lockchartAccessSide,
                                        ElvoTor.Types.Events.EventAccessChangeType.RemoveAccessRequired);
                                }
                                break;
                            case AccessType.Minus_OFF:
                            case AccessType.Minus_ON:
                            case AccessType.Minus_Minus:
                            case AccessType.Minus_Plus:
                                {
                                    eventActions.GenerateDynamicKeyAccessChangeEvent(key, DateTime.Now,
                                        ProgramContext.Current.Authentication.AuthenticatedCKey,
                                        cylinder.ID, lockchartAccessSide,
                                        ElvoTor.Types.Events.EventAccessChangeType.SettingAccessCancelled);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // If newAccess is in the OFF group, a currentAccess in the OFF or Plus group
                // raises SettingAccessRequired, and one in the Minus group raises
                // RemoveAccessCancelled.
                case AccessType.OFF_OFF:
                case AccessType.OFF_ON:
                case AccessType.OFF_Minus:
                case AccessType.OFF_Plus:
                    {
                        switch (currentAccess)
                        {
                            case AccessType.OFF_OFF:
                            case AccessType.OFF_ON:
                            case AccessType.OFF_Minus:
                            case AccessType.OFF_Plus:
                            case AccessType.Plus_OFF:
                            case AccessType.Plus_ON:
                            case AccessType.Plus_Minus:
                            case AccessType.Plus_Plus:
                                {
                                    eventActions.GenerateDynamicKeyAccessChangeEvent(key, DateTime.Now,
                                        ProgramContext.Current.Authentication.AuthenticatedCKey,
                                        cylinder.ID, lockchartAccessSide,
                                        ElvoTor.Types.Events.EventAccessChangeType.SettingAccessRequired);
                                }
                                break;
                            case AccessType.Minus_OFF:
                            case AccessType.Minus_ON:
                            case AccessType.Minus_Minus:
                            case AccessType.Minus_Plus:
                                {
                                    eventActions.GenerateDynamicKeyAccessChangeEvent(key, DateTime.Now,
                                        ProgramContext.Current.Authentication.AuthenticatedCKey,
                                        cylinder.ID, lockchartAccessSide,
                                        ElvoTor.Types.Events.EventAccessChangeType.RemoveAccessCancelled);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // A newAccess in the Plus or Minus group, or a currentAccess in the ON group,
                // raises no event.
                default:
                    break;
            }
        }

        /// <summary>
        /// Decides which schedule the target should carry and writes it to the key in the Key port.
        /// It authenticates first and reads the key list sizes, both of which happen even when
        /// nothing will be written. Advanced schedules, and standard ones on firmware that supports
        /// advanced schedules, are written slot by slot, and the remaining slots up to the device
        /// maximum are filled with null slots.
        /// </summary>
        private void CopyElectronicKeyScheduleIfNeeded(ElectronicKey sourceKey, ElectronicKey targetKey,
            bool copySchedule)
        {
            bool canSafelyCopySchedule = true;

            var firmwareUtils = new CLIQFirmwareUtils();
            var keyScheduleUtils = new KeyScheduleUtils();

            // When a copy is requested, firmware compatibility decides whether the source schedule
            // is cloned onto the target; a refusal means nothing is written.
            if (copySchedule)
            {
                ProgressViewActions.SetProgressViewText(
                    ViewProgressTasks.ViewProgressTaskIDs.CopyElectronicKey,
                    LanguageManager["TextCopyingSchedule"], "");

                if (!firmwareUtils.CanCloneSchedules(sourceKey, targetKey))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["TextCannotCopyScheduleOfFirmwareAboveSmall"]);

                    canSafelyCopySchedule = false;
                }

                if (canSafelyCopySchedule)
                {
                    targetKey.UseSchedule = sourceKey.UseSchedule;
                    targetKey.ScheduleMode = sourceKey.ScheduleMode;

                    switch (targetKey.ScheduleMode)
                    {
                        case KeyScheduleMode.Standard:
                            KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)sourceKey.ScheduleData;
                            targetKey.ScheduleData = keyStandardSchedule.CloneEntity();
                            break;
                        case KeyScheduleMode.Advanced:
                            KeyAdvancedSchedule keyAdvancedSchedule = (KeyAdvancedSchedule)sourceKey.ScheduleData;
                            targetKey.ScheduleData = keyAdvancedSchedule.CloneEntity();
                            break;
                        default:
                            throw new Exception("TextKeyScheduleMode");
                    }
                }
            }
            else
            {
                // Without a copy, a non-normal target whose source validity is not Never is reset
                // to full access. Otherwise canSafelyCopySchedule is cleared and no schedule is
                // written.
                if ((targetKey.DeviceType != KeyDeviceType.NormalKey) && (sourceKey.ValidityMode != KeyValidityMode.Never))
                {
                    targetKey.UseSchedule = false;
                    targetKey.ScheduleMode = KeyScheduleMode.Standard;
                    targetKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                }
                else
                {
                    canSafelyCopySchedule = false;
                }
            }

            var authentication = ServiceLocator.Current
                .GetService<IAuthenticationActions>();

            if (authentication.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                throw new Exception("FailedToAuthenticateWithSystemKey");
            }

            if (authentication.AuthenticateIndirect(
                CLIQAPIPDPort.Key,
                true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
            {
                throw new Exception("TextCannotPerformThisActionUsingAnUnauthorizedKey");
            }

            var communicator = ServiceLocator.Current.GetService<ICLIQAPI>();

            // The device's list sizes are needed later for the slot maximum; a null answer throws
            // before any schedule write.
            var keyListSizes = communicator.Information.ReadKeyListSizes(CLIQAPIPDPort.Key);

            if (keyListSizes == null)
            {
                throw new Exception("Unable to read the key list sizes");
            }

            int slotCount = 0;
            KeyAdvancedSchedule advancedSchedule = null;
            KeyStandardSchedule standardSchedule = null;

            if (canSafelyCopySchedule)
            {
                if (targetKey.ScheduleMode == KeyScheduleMode.Advanced)
                {
                    advancedSchedule = (KeyAdvancedSchedule)targetKey.ScheduleData;
                }

                // A standard schedule is converted into advanced slots when the target's ASIC and
                // firmware versions support advanced schedules; otherwise it is written as a
                // standard schedule.
                if (targetKey.ScheduleMode == KeyScheduleMode.Standard)
                {
                    bool supportsAdvancedSchedule = firmwareUtils.SupportsAdvancedSchedule(
                        targetKey.ASICVersion, targetKey.FirmwareVersion);

                    var targetStandardSchedule = (KeyStandardSchedule)targetKey.ScheduleData;

                    if (supportsAdvancedSchedule)
                    {
                        advancedSchedule = keyScheduleUtils.SimulateKeyStandardScheduleForKeyAdvancedSchedule(targetStandardSchedule);
                    }
                    else
                    {
                        standardSchedule = targetStandardSchedule;
                    }
                }

                if (advancedSchedule != null)
                {
                    slotCount = advancedSchedule.Slots.Count;
                    // Slots are numbered from 1 on the device, so index 0 is sent as slot 1.
                    for (int index = 0; index < slotCount; index++)
                    {
                        communicator.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key,
                            advancedSchedule.Slots[index], (byte)(index + 1));
                    }
                }
                else
                {
                    communicator.Time.SetKeyStandardSchedule(CLIQAPIPDPort.Key, standardSchedule);
                }
            }

            // After advanced writes, the target's ScheduleMaxSize is updated from the device, and
            // every slot after the written ones is cleared. For example, 3 slots with a maximum of
            // 8 writes slots 1 to 3 with data and 4 to 8 as null; if there are at least as many
            // slots as the maximum, nothing is cleared.
            if (canSafelyCopySchedule && advancedSchedule != null)
            {
                int scheduleMaxSize = keyListSizes.ScheduleMaxSize;

                if (scheduleMaxSize != targetKey.ScheduleMaxSize)
                {
                    targetKey.ScheduleMaxSize = scheduleMaxSize;
                }

                for (int index = slotCount; index < scheduleMaxSize; index++)
                {
                    var nullSlot = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();
                    communicator.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, nullSlot, (byte)(index + 1));
                }
            }
        }

        /// <summary>
        /// As written, this task assigns the source's validity and schedule fields to the target
        /// object in memory and then closes the CopyElectronicKey progress view. It makes no device
        /// or database call itself.
        /// </summary>
        private void CopyElectronicKeyTask(
            ElectronicKey sourceKey, 
            ElectronicKey targetKey,
            bool copyAccesses,
            bool copyAccessesFromOrToDynamicKey,
            bool copyValidity, 
            bool copySchedule,
            bool keyCanBeReachedFromPDToCopyAccesses)
        {
            targetKey.ValidityMode = sourceKey.ValidityMode;
            targetKey.ValidityTo = sourceKey.ValidityTo;
            targetKey.ValidityFrom = sourceKey.ValidityFrom;

            // ScheduleData is assigned directly rather than through CloneEntity, unlike the other
            // copy paths in this class.
            targetKey.ScheduleData = sourceKey.ScheduleData;
            targetKey.ScheduleMode = sourceKey.ScheduleMode;
            targetKey.UseSchedule = sourceKey.UseSchedule;

            //Close the progress view
            ProgressViewActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.CopyElectronicKey);
        }

        #endregion
    }
}

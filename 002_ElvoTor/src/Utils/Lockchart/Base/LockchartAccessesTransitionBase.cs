/*
 * Base class for lockchart access transitions, meaning the changes to one cylinder/key cell of the
 * lockchart. Services and managers are resolved lazily through ServiceLocator and kept in static
 * fields, so all instances and subclasses share them. Subclasses first call the Check* methods to
 * refuse a change, showing a dialog unless silent. They then call the Add/Delete methods, which
 * write the new access, set the job status, create or delete the job and raise an event, in that
 * order. The static Split/Join/Toggle helpers treat a side access as a key part plus a cylinder
 * part joined by an underscore, as in Plus_ON.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Packaging;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Messages;
using ElvoTor.Types.Events;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Utils.DependencyInjection;
using System.Windows;

namespace ElvoTor.Utils.Lockchart.Base
{
    /// <summary>
    /// Holds no instance state apart from the IDSystem reading. All cached dependencies are static,
    /// so every subclass instance works with the same service objects.
    /// </summary>
    public class LockchartAccessesTransitionBase
    {        
        #region injection

        #region services        

        /// <summary>
        /// These static fields stay null until the matching property is first read. Always go
        /// through the properties, never the fields, or you may read an unresolved null.
        /// </summary>
        private static IAccessesService _accessesService;
        private static ICylinderJobsService _cylinderJobsService;

        private static IDynamicKeyJobsService _dynamicKeyJobsService;

        #endregion        

        #region managers

        private static ILogManager logManager;
        private static IMessageDialogManager messageDialogManager;
        private static ILanguageManager languageManager;
        private static IDatabaseManager databaseManager;
        private static IMessageManager messageManager;

        #endregion

        #region utils

        /// <summary>
        /// Unlike the other dependencies, this one is created with new and is not resolved from the
        /// ServiceLocator.
        /// </summary>
        private static CylinderUtils _cylinderUtils;

        private static ICylindersService _cylindersService;
        private static IJobActions _jobActions;
        private static IElectronicKeysService _electronicKeysService;
        private static ICylinderGroupsService _cylinderGroupsService;

        private static IEventActions _eventActions;


        #endregion

        #endregion

        #region properties
        #region injection


        /// <summary>
        /// Resolves the service on first read and caches it in the static field. The properties
        /// below follow the same pattern, so once a non-null object is stored, every instance of
        /// every subclass gets that same object.
        /// </summary>
        protected static IMessageManager MessageManager
        {
            get
            {
                if(messageManager == null){
                    messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                    
                }
                return messageManager;
            }
        }

        protected static IAccessesService AccessesService
        {
            get
            {
                if (_accessesService == null)
                {
                    _accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                }
                return _accessesService;
            }
        }

        protected static ICylinderJobsService CylinderJobsService
        {
            get
            {
                if (_cylinderJobsService == null)
                {
                    _cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                }
                return _cylinderJobsService;
            }
        }

        protected static IDynamicKeyJobsService DynamicKeyJobsService
        {
            get
            {
                if (_dynamicKeyJobsService == null)
                {
                    _dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                }
                return _dynamicKeyJobsService;
            }
        }

        protected static ICylindersService CylindersService
        {
            get
            {
                if (_cylindersService == null)
                {
                    _cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }
                return _cylindersService;
            }
        }

        protected static IJobActions JobActions
        {
            get
            {
                if (_jobActions == null)
                {
                    _jobActions = ServiceLocator.Current.GetService<IJobActions>(); 
                }
                return _jobActions;
            }
        }

        protected static ILogManager LogManager
        {
            get
            {
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();

                }
                return logManager;
            }
        }

        protected static IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (messageDialogManager == null)
                {
                    messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }
                return messageDialogManager;
            }
        }

        protected static ILanguageManager LanguageManager
        {
            get
            {
                if (languageManager == null)
                {
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return languageManager;
            }
        }

        protected static IDatabaseManager DatabaseManager
        {
            get
            {
                if (databaseManager == null)
                {
                    databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }
                return databaseManager;
            }
        }

        protected static IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null)
                {
                    _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return _electronicKeysService;
            }
        }

        protected static ICylinderGroupsService CylinderGroupsService
        {
            get
            {
                if(_cylinderGroupsService == null)
                {
                    _cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                }
                return _cylinderGroupsService;
            }
        }

        protected static IEventActions EventActions
        {
            get
            {
                if(_eventActions == null)
                {
                    _eventActions = ServiceLocator.Current.GetService<IEventActions>();
                }
                return _eventActions;
            }
        }

        #endregion

        /// <summary>
        /// Builds its one shared CylinderUtils on first use. It answers whether a cylinder is
        /// single-sided and whether a side is electronic.
        /// </summary>
        protected static CylinderUtils CylinderUtils
        {
            get
            {
                if(_cylinderUtils == null)
                {
                    _cylinderUtils = new CylinderUtils();
                }
                return _cylinderUtils;
            }
        }

        /// <summary>
        /// Not cached. It reads the currently selected system from ProgramContext on every access,
        /// so it follows a system switch.
        /// </summary>
        protected int IDSystem
        {
            get
            {
                return ProgramContext.Current.System.CurrentSystem.ID;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// A single cylinder has no separate sides, so the side is ignored and the cylinder is
        /// checked as a whole. A double cylinder is checked only on the given side.
        /// </summary>
        protected bool IsCylinderElectronicSide (Cylinder cylinder, LockchartAccessSide side)
        {
            if (CylinderUtils.IsSingle(cylinder))
            {
                return CylinderUtils.IsElectronic(cylinder);
            }
            else
            {
                return CylinderUtils.IsElectronic(cylinder, side);
            }
        }

        /// <summary>
        /// A side counts as programmed only in Functional mode with both a positive CLIQ group and
        /// a positive UID. For example, Functional with group 5 and UID 0 fails. Both is checked
        /// against side A only, and side B is checked only when B is passed.
        /// </summary>
        protected bool CheckCylinderProgrammed (Cylinder cylinder, LockchartAccessSide side, bool silentMode)
        {
            bool badCylinder = false;
            if (side == LockchartAccessSide.A || side == LockchartAccessSide.Both)
            {
                if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional || cylinder.CLIQGroupA <= 0 || cylinder.CLIQUIDA <= 0)
                {
                    badCylinder = true;
                }
            }
            if (side == LockchartAccessSide.B)
            {
                if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional || cylinder.CLIQGroupB <= 0 || cylinder.CLIQUIDB <= 0)
                {
                    badCylinder = true;
                }
            }
            // The caption depends on whether the cylinder is single or double. silentMode
            // suppresses only the dialog, and the result is still false.
            if (badCylinder)
            {
                if (!silentMode)
                {
                    if (CylinderUtils.IsSingle(cylinder))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.CylinderNotProgrammedSingle_Caption]);
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.CylinderNotProgrammedDouble_Caption]);
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same cylinder test as CheckCylinderProgrammed, followed by a key test. The key is only
        /// looked at once the cylinder has passed, so at most one dialog appears.
        /// </summary>
        protected bool CheckBothProgrammed(Cylinder cylinder, LockchartAccessSide side, ElectronicKey electronicKey, bool silent)
        {
            // Check that the cylinder is programmed
            bool badCylinder = false;
            if (side == LockchartAccessSide.A || side == LockchartAccessSide.Both)
            {
                if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional || cylinder.CLIQGroupA <= 0 || cylinder.CLIQUIDA <= 0)
                {
                    badCylinder = true;
                }
            }
            if (side == LockchartAccessSide.B)
            {
                if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional || cylinder.CLIQGroupB <= 0 || cylinder.CLIQUIDB <= 0)
                {
                    badCylinder = true;
                }
            }
            if (badCylinder)
            {
                if (!silent)
                {
                    if (CylinderUtils.IsSingle(cylinder))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.CylinderNotProgrammedSingle_Caption]);
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.CylinderNotProgrammedDouble_Caption]);
                    }
                }
                return false;
            }
            // Check that the electronic key is programmed
            if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional || electronicKey.CLIQGroup <= 0 || electronicKey.CLIQUID <= 0)
            {
                // The key needs Functional mode plus a positive CLIQ group and a positive UID, the
                // same rule as for a cylinder side.
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.ElectronicKyeNotProgrammed_Caption]);
                }
                return false;
            }
            return true;

        }

        /// <summary>
        /// A key group is treated as programmed as soon as its CLIQ group is positive. No mode or
        /// UID is checked.
        /// </summary>
        protected bool CheckKeyGroupProgrammed (KeyGroup keyGroup, bool silent)
        {
            if(keyGroup.CLIQGroup <= 0)
            {
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.KeyGroupNotProgrammed_Caption]);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the new access into the caller's Accesses object at the cylinder's column index,
        /// then persists the whole object. The caller's copy therefore reflects the change right
        /// away.
        /// </summary>
        protected void ChangeAccess(Cylinder cylinder, Accesses accesses, AccessTypes accessTypes)
        {
            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
            AccessesService.UpdateAccesses(accesses);
        }

        /// <summary>
        /// The cylinder is only persisted when the status actually changes, which saves a database
        /// write when it is already in that state.
        /// </summary>
        protected void SetCylinderJobStatus(Cylinder cylinder, JobElementStatus status)
        {
            if(cylinder.JobElementStatus != status)
            {
                cylinder.JobElementStatus = status;
                CylindersService.UpdateCylinder(cylinder);
            }
        }
        /// <summary>
        /// With CurrentKey the UpdateElectronicKey call is skipped, but UpdateEntity and the change
        /// message still run. Nothing at all happens when the status is unchanged.
        /// </summary>
        protected void SetDynamicKeyChangeStatusIfNeeded(ElectronicKey dynamicKey, JobElementStatus status)
        {
            // Set the new electronic key status
            if (dynamicKey.JobElementStatus != status)
            {
                dynamicKey.JobElementStatus = status;
                if (status != JobElementStatus.CurrentKey)
                {
                    ElectronicKeysService.UpdateElectronicKey(dynamicKey);
                }
                ElectronicKeysService.UpdateEntity(dynamicKey);
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));
            }
        }
        /// <summary>
        /// Goes back to None only from CylinderPlanned, and only when the cylinder has neither
        /// pending nor planned jobs left. Other statuses such as CylinderPending are left alone.
        /// </summary>
        protected void ResetCylinderJobStatusIfNeeded(Cylinder cylinder)
        {
            // Reset the job status only if there is not jobs
            bool areThereNotCancelableJobsForCylinder = CylinderJobsService.AreTherePlannedJobsForCylinder(cylinder.IDSystem, cylinder.ID, null);
            if (!CylinderJobsService.AreTherePendingJobsForCylinder(cylinder.IDSystem, cylinder.ID, null) && !areThereNotCancelableJobsForCylinder)
            {
                if (cylinder.JobElementStatus == JobElementStatus.CylinderPlanned)
                {
                    cylinder.JobElementStatus = JobElementStatus.None;
                    CylindersService.UpdateCylinder(cylinder);
                }
            }
        }
        /// <summary>
        /// When no pending jobs remain, the key goes back to CurrentKey if it is the key being
        /// edited in the lockchart, otherwise to None. It is then persisted and a change message is
        /// sent. With pending jobs nothing changes.
        /// </summary>
        protected void ResetDynamicKeyJobStatusIfNeeded(ElectronicKey dynamicKey)
        {
            // Modify the electronic key status depending on if there are jobs or not
            if (!DynamicKeyJobsService.AreTherePendingJobsForDynamicKey(dynamicKey.IDSystem, dynamicKey.ID, null))
            {
                if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                {
                    dynamicKey.JobElementStatus = JobElementStatus.None;
                }
                else if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID != dynamicKey.ID)
                {
                    dynamicKey.JobElementStatus = JobElementStatus.None;
                }
                else
                {
                    dynamicKey.JobElementStatus = JobElementStatus.CurrentKey;
                }
                ElectronicKeysService.UpdateElectronicKey(dynamicKey);
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));
            }
        }
        /// <summary>
        /// Order matters: access first, then the CylinderPlanned status, then the Authorizations
        /// job aimed at this key's ID and side, then an event. The event type comes from the reason
        /// as a new request (cancel false). Always returns true.
        /// </summary>
        protected bool AddCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes newAccessTypes, JobReason jobReason, ElectronicKey electronicKey)
        {
            // Set the new cylinder access
            ChangeAccess(cylinder, accesses, newAccessTypes);
            // Set the new job status for cylinder
            SetCylinderJobStatus(cylinder, JobElementStatus.CylinderPlanned);
            // Schedule the job
            JobActions.CreateCylinderJob(cylinder, JobType.Authorizations, jobReason, electronicKey.ID, side);
            // Generate the event
            EventActions.GenerateCylinderAccessChangeEvent(cylinder, side, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.ElectronicKey,
                electronicKey.ID, GetEventATypeFromReason(jobReason, false));
            return true;
        }

        /// <summary>
        /// Key group version. The cylinder job and the event target the group ID. Then the per-key
        /// transition runs with false for every key currently in the group, so each key's own cell
        /// follows the group change.
        /// </summary>
        protected bool AddCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes newAccessTypes, JobReason jobReason, KeyGroup keyGroup)
        {
            LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition transition = new LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition();
            // Set the new cylinder access
            ChangeAccess(cylinder, accesses, newAccessTypes);
            // Set the new job status for cylinder
            SetCylinderJobStatus(cylinder, JobElementStatus.CylinderPlanned);
            // Schedule the job
            JobActions.CreateCylinderJob(cylinder, JobType.Authorizations, jobReason, keyGroup.ID, side);
            // Generate the event
            EventActions.GenerateCylinderAccessChangeEvent(cylinder, side, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.KeyGroup,
                keyGroup.ID, GetEventATypeFromReason(jobReason, false));
            // Change access and schedule job for all assigned electronic keys
            ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
            // The count is read once, before the loop starts.
            for(int i = 0, j = electronicKeys.Count; i < j; i++)
            {
                transition.Transition(cylinder, side, electronicKeys[i], jobReason, false);
            }
            return true;
        }

        /// <summary>
        /// While the cylinder is CylinderPending, its job is treated as already under way. The
        /// method returns true without changing the access, the job or the event log.
        /// </summary>
        protected bool DeleteCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes newAccessTypes, JobReason jobReason, ElectronicKey electronicKey)
        {
            // Check the cylinder job status
            if(cylinder.JobElementStatus == JobElementStatus.CylinderPending)
            {
                // Nothing can be done
                return true;
            }
            // Set the new cylinder access
            accesses.SetAccess(cylinder.AccessesIndex, newAccessTypes);
            AccessesService.UpdateAccesses(accesses);
            // Delete the job
            Job job = CylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Authorizations, jobReason, electronicKey.ID, side);
            if (job != null)
            {
                CylinderJobsService.DeleteJob(job);
            }
            // Reset the cylinder job status
            ResetCylinderJobStatusIfNeeded(cylinder);
            // Generate the event
            EventActions.GenerateCylinderAccessChangeEvent(cylinder, side, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.ElectronicKey,
                electronicKey.ID, GetEventATypeFromReason(jobReason, true));
            return true;
        }

        /// <summary>
        /// Key group version of the delete. It cancels the group job and then runs the per-key
        /// transition with true for each key in the group, the reverse of the group AddCylinderJob.
        /// </summary>
        protected bool DeleteCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes newAccessTypes, JobReason jobReason, KeyGroup keyGroup)
        {
            //  Check the cylinder job status
            if (cylinder.JobElementStatus == JobElementStatus.CylinderPending)
            {
                // Nothing can be done
                return true;
            }
            LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition transition = new LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition();
            // Set the new cylinder access
            accesses.SetAccess(cylinder.AccessesIndex, newAccessTypes);
            AccessesService.UpdateAccesses(accesses);
            // Delete the job
            Job job = CylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Authorizations, jobReason, keyGroup.ID, side);
            if (job != null)
            {
                CylinderJobsService.DeleteJob(job);
            }
            // Reset the cylinder job status
            ResetCylinderJobStatusIfNeeded(cylinder);
            // Generate the event
            EventActions.GenerateCylinderAccessChangeEvent(cylinder, side, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.KeyGroup,
                keyGroup.ID, GetEventATypeFromReason(jobReason, true));
            // Delete job for all assigned electronic keys
            ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
            for (int i = 0, j = electronicKeys.Count; i < j; i++)
            {
                transition.Transition(cylinder, side, electronicKeys[i], jobReason, true);
            }
            return true;
        }

        /// <summary>
        /// Works as a toggle. An existing job for the same key, reason, cylinder and side is
        /// deleted, which cancels an earlier request. Otherwise a new job is created. In both cases
        /// the cylinder access is written last. The event type is derived from newAccessTypes by
        /// GetEventType.
        /// </summary>
        protected bool AddDynamicKeyChange (ElectronicKey dynamicKey, Accesses accesses, AccessTypes newAccessTypes, JobReason jobReason, Cylinder cylinder, LockchartAccessSide side)
        {
            // Are there jobs in the controller for this electronic key? --> Show a message to try again later
            if (DynamicKeyJobsService.AreThereJobsInControllerForDynamicKey(dynamicKey.IDSystem, dynamicKey.ID, new JobType[] { JobType.Authorizations }))
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.ElectronicKeyInUseForJobs_Message]);
                return true;
            }
            // Check if there is an already created job for this electronic key
            Job job = DynamicKeyJobsService.GetDynamicKeyJob(dynamicKey.IDSystem, dynamicKey.ID, JobType.Authorizations, jobReason, cylinder.ID, side);
            if (job != null)
            {
                // Remove that job
                DynamicKeyJobsService.DeleteJob(job);
                // Reset electronic key job status if needed
                ResetDynamicKeyJobStatusIfNeeded(dynamicKey);
                // Generate the event
                EventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder.ID, side, GetEventType(newAccessTypes, side));
            }
            else
            {
                // Create the job
                JobActions.CreateDynamicKeyAccessesJob(dynamicKey, JobType.Authorizations, jobReason, cylinder.ID, side);
                // Set the new electronic key status
                if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                {
                    SetDynamicKeyChangeStatusIfNeeded(dynamicKey, JobElementStatus.DynamicKeyPending);
                }
                else
                {
                    if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == dynamicKey.ID)
                    {
                        SetDynamicKeyChangeStatusIfNeeded(dynamicKey, JobElementStatus.CurrentDynamicKeyPending);
                    }
                    else
                    {
                        SetDynamicKeyChangeStatusIfNeeded(dynamicKey, JobElementStatus.DynamicKeyPending);
                    }
                }
                // Generate the event
                EventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder.ID, side, GetEventType(newAccessTypes, side));
            }
            // Set the new cylinder access
            ChangeAccess(cylinder, accesses, newAccessTypes);
            return true;
        }

        /// <summary>
        /// Master CKeys pass without checks. For any other CKey, the cell is read from the
        /// authenticated CKey's accesses in ProgramContext, not from the cKey argument. Only
        /// CKeyOFF refuses.
        /// </summary>
        protected bool CheckCKeyCanAccessCylinder(CKey cKey, Cylinder cylinder, LockchartAccessSide side, bool silent)
        {
            // Is the authenticated cKey a master? --> Then it can access
            if (cKey.Type == CKeyType.Master)
            {
                return true;
            }
            // Is the cKey authorized? --> Show a descriptive message
            if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == AccessType.CKeyOFF)
            {
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageCodes.CurrentCKeyOFF_Message]);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The access of one side of a cell: side B reads B, A and Both read A.
        /// </summary>
        protected static AccessType GetSideAccess(AccessTypes accessTypes, LockchartAccessSide side)
        {
            // Both is answered from side A, in line with how the Check methods treat Both.
            return side == LockchartAccessSide.B ? accessTypes.B : accessTypes.A;
        }

        /// <summary>
        /// Splits a side access into its key (dynamic) part and its cylinder part: a combined
        /// value such as Plus_ON is key part Plus and cylinder part ON, a plain value is cylinder
        /// part only (key part OFF). False for the marks that are neither.
        /// </summary>
        protected static bool SplitAccess(AccessType accessType, out AccessType keyPart, out AccessType cylinderPart)
        {
            // keyPart defaults to OFF. None becomes OFF so an empty cell reads as no access. For
            // example, Plus_ON splits into Plus and ON and returns true, plain ON becomes OFF and
            // ON and returns true, and CKeyOFF returns false.
            keyPart = AccessType.OFF;
            cylinderPart = accessType == AccessType.None ? AccessType.OFF : accessType;
            string[] parts = accessType.ToString().Split('_');
            // Only a two-piece name counts as combined, and each piece must itself be OFF, ON,
            // Plus or Minus. A plain name has one piece and is checked as a cylinder part.
            if (parts.Length == 2)
            {
                return Enum.TryParse(parts[0], out keyPart) && IsPartValue(keyPart)
                    && Enum.TryParse(parts[1], out cylinderPart) && IsPartValue(cylinderPart);
            }
            return IsPartValue(cylinderPart);
        }

        /// <summary>
        /// Joins a key part and a cylinder part into one side access: with key part OFF the plain
        /// cylinder part is kept, unless the original value was already a combined one.
        /// </summary>
        protected static AccessType JoinAccess(AccessType keyPart, AccessType cylinderPart, bool combined)
        {
            // For example, (OFF, ON, false) gives ON, (OFF, ON, true) gives OFF_ON, and (Plus, ON,
            // either) gives Plus_ON. Any two of OFF, ON, Plus and Minus name one of the sixteen
            // combined members listed in GetEventType.
            if (!combined && keyPart == AccessType.OFF)
            {
                return cylinderPart;
            }
            return (AccessType)Enum.Parse(typeof(AccessType), keyPart + "_" + cylinderPart);
        }

        /// <summary>
        /// One click on a part: OFF asks for the access (Plus), Plus cancels that request (OFF),
        /// ON asks for the removal (Minus), Minus cancels it (ON). adding tells whether a request
        /// is made (true) or cancelled (false), removing whether it is about a removal.
        /// </summary>
        protected static AccessType TogglePart(AccessType part, out bool adding, out bool removing)
        {
            // For example, ON gives Minus with adding and removing both true, Plus gives OFF with
            // both false, and Minus gives ON with adding false and removing true. The default
            // branch maps Minus, and any other value, to ON.
            adding = part == AccessType.OFF || part == AccessType.ON;
            removing = part == AccessType.ON || part == AccessType.Minus;
            switch (part)
            {
                case AccessType.OFF:
                    return AccessType.Plus;
                case AccessType.Plus:
                    return AccessType.OFF;
                case AccessType.ON:
                    return AccessType.Minus;
                default:
                    return AccessType.ON;
            }
        }

        /// <summary>
        /// Whether a part opens, or will open once its jobs are done (ON or Plus).
        /// </summary>
        protected static bool PartOpens(AccessType part)
        {
            // Minus does not count, because the access is on its way out, and Plus does count,
            // because it is on its way in.
            return part == AccessType.ON || part == AccessType.Plus;
        }

        /// <summary>
        /// The four values that may appear as either piece of a combined access. None, CKeyOFF and
        /// combined values are not part values.
        /// </summary>
        private static bool IsPartValue(AccessType part)
        {
            return part == AccessType.OFF || part == AccessType.ON || part == AccessType.Plus || part == AccessType.Minus;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Add reasons map to setting an access, and remove reasons to removing one. cancel picks
        /// Cancelled over Required. Any other reason gives None.
        /// </summary>
        private EventAccessChangeType GetEventATypeFromReason (JobReason jobReason, bool cancel)
        {
            switch (jobReason)
            {
                case JobReason.AddElectronicKeyPermission:
                case JobReason.AddKeyGroupPermission:
                    if (!cancel)
                    {
                        return EventAccessChangeType.SettingAccessRequired;
                    }
                    else
                    {
                        return EventAccessChangeType.SettingAccessCancelled;
                    }
                case JobReason.RemoveElectronicKeyPermission:
                case JobReason.RemoveKeyGroupPermission:
                    if (!cancel)
                    {
                        return EventAccessChangeType.RemoveAccessRequired;
                    }
                    else
                    {
                        return EventAccessChangeType.RemoveAccessCancelled;
                    }
                default:
                    return EventAccessChangeType.None;
            }
        }

        /// <summary>
        /// Only the key part, before the underscore, decides the type. For example, Plus_OFF gives
        /// SettingAccessRequired, OFF_ON gives SettingAccessCancelled and ON_Minus gives
        /// RemoveAccessCancelled. A plain value without a key part gives None.
        /// </summary>
        private EventAccessChangeType GetEventType(AccessTypes accessTypes, LockchartAccessSide side)
        {
            AccessType accessType = accessTypes.A;
            if (side == LockchartAccessSide.B)
            {
                accessType = accessTypes.B;
            }
            switch (accessType)
            {
                case AccessType.Plus_OFF:
                case AccessType.Plus_ON:
                case AccessType.Plus_Minus:
                case AccessType.Plus_Plus:
                    return EventAccessChangeType.SettingAccessRequired;
                case AccessType.Minus_OFF:
                case AccessType.Minus_ON:
                case AccessType.Minus_Minus:
                case AccessType.Minus_Plus:
                    return EventAccessChangeType.RemoveAccessRequired;
                case AccessType.OFF_OFF:
                case AccessType.OFF_ON:
                case AccessType.OFF_Minus:
                case AccessType.OFF_Plus:
                    return EventAccessChangeType.SettingAccessCancelled;
                case AccessType.ON_OFF:
                case AccessType.ON_ON:
                case AccessType.ON_Minus:
                case AccessType.ON_Plus:
                    return EventAccessChangeType.RemoveAccessCancelled;
                default:
                    return EventAccessChangeType.None;
            }
        }
        #endregion
    }
}

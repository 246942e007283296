/*
 * Carries out two cylinder changes for the lockchart and answers one report query. Services come
 * from the shared service locator, and results go back through messages, dialogs and a progress
 * view. Updating a cylinder either saves it directly or, when the cylinders service answers false,
 * hands the change to lockchart processing along with the old and new group IDs. Copying
 * authorizations walks the access rows of the current system and compares the source and target
 * cylinder side by side. It runs a lockchart transition for each differing key group or functional
 * electronic key, then may queue reprogram jobs for the target. The key query gathers the
 * electronic and mechanical keys that can open a cylinder under report filters.
 */
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Context;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Utils.Keys;
using ElvoTor.Types.CKeys;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Persons;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.Utils;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Accesses;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Utils.Lockchart;
using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Picks a path from the cylinders service's answer for the cylinder's system, ID and group
        /// ID. On the short path the cylinder is saved, an optional status event is raised, a
        /// CylinderUpdatedMessage goes out and the method returns. On the other path the cylinder
        /// is not saved here. Instead a progress view opens, a parameter with the old and new group
        /// IDs is registered, and a CylinderUpdatedForLockchartMessage is processed before the same
        /// CylinderUpdatedMessage is sent. On success this method leaves that progress view open;
        /// only the catch block closes it.
        /// </summary>
        private void UpdateCylinderInternally(Cylinder cylinder, bool updateHasUnsavedRelevantDataState, bool generateCylinderStatusChangedEvent)
        {
            try
            {
                var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

                bool wasCylinderAssignedToCylinderGroup = cylindersService.WasCylinderAssignedToCylinderGroup(
                    cylinder.IDSystem, cylinder.ID, cylinder.IDCylinderGroup);

                if (wasCylinderAssignedToCylinderGroup)
                {
                    cylindersService.UpdateCylinder(cylinder);

                    if (generateCylinderStatusChangedEvent)
                    {
                        // The event is stamped with the local clock and the authenticated CKey,
                        // with an empty text.
                        ServiceLocator.Current.GetService<IEventActions>()
                            .GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now,
                            ProgramContext.Current.Authentication.AuthenticatedCKey, "");

                    }

                    MessageManager.Send(new CylinderUpdatedMessage(cylinder));
                    return;
                }

                var cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                var databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();

                // The previous group ID is read before any processing, since both the parameter
                // and the lockchart message below need the old value next to the new
                // IDCylinderGroup.
                var previousCylinderGroupID = cylindersService.GetPreviousAssignedCylinderGroup(cylinder);
                var previousCylinderGroup = cylinderGroupsService.GetCylinderGroupByID(cylinder.IDSystem, previousCylinderGroupID);
                var newCylinderGroup = cylinderGroupsService.GetCylinderGroupByID(cylinder.IDSystem, cylinder.IDCylinderGroup);

                // On this path the event is raised before the lockchart processing, while on the
                // short path it follows the save.
                if (generateCylinderStatusChangedEvent)
                {
                    ServiceLocator.Current.GetService<IEventActions>()
                            .GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now,
                            ProgramContext.Current.Authentication.AuthenticatedCKey, "");
                }

                // Opens the UpdateCylinder progress view with an empty callback; the catch block
                // closes it by the same task ID if any later step throws.
                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.UpdateCylinder,
                     LanguageManager[$"{nameof(CylinderActions)}_CylinderUpdatedFromCylinderGroup"],
                    false, LanguageManager["ThisProcessMayTakeSomeTime"], () =>
                    {
                    }, true);

                // Registered before Process is called, so the group change is already in the
                // parameter manager while the lockchart message is handled.
                ParameterManager.AddParameter(new CylinderChangedFromCylinderGroupParameter(previousCylinderGroupID, cylinder.IDCylinderGroup));

                // Process handles the lockchart message, and Send then issues the update notice,
                // which goes out only if Process returns without throwing.
                MessageManager.Process(new CylinderUpdatedForLockchartMessage(cylinder, previousCylinderGroupID, cylinder.IDCylinderGroup));
                MessageManager.Send(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception)
            {
                // On any exception the update progress view is closed and the error goes on to
                // the caller.
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateCylinder);
                throw;
            }
        }

        /// <summary>
        /// Copies the source cylinder's authorizations onto the target through lockchart
        /// transitions, then may queue reprogram jobs, refreshes the lockchart and reports success.
        /// Declining the size warning closes the progress view and returns before any row is
        /// touched. Failures are logged and handed to the progress view through
        /// ThrowProgressException rather than rethrown by a throw statement here.
        /// </summary>
        private void CopyCylinderAuthorizationsInternally(Cylinder sourceCylinder, Cylinder targetCylinder)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                if (!this.AskForWarningCopyCylinderAuthorizations(sourceCylinder, targetCylinder))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[$"{nameof(CylinderActions)}_CopyAuthorizationsCanceled"]);

                    progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CopyCylinderAuthorizations);
                    return;
                }

                var transitionLockchart = new LockchartAccessesTransitionForCopyCylinderAuthorizations();

                var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                // Rows are read for the system held in ProgramContext rather than for
                // sourceCylinder.IDSystem.
                var accessesSourceToBeChanged = accessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                // The count is taken once, and the progress bar range and the loop bound keep this
                // value even when the list is replaced during the loop.
                var total = accessesSourceToBeChanged.Count;

                this.ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CopyCylinderAuthorizations, 0, total, 0);

                var progressViewMsgtemplate = "{0}:   {1}/{2}";

                for (int i = 0; i < total; i++)
                {
                    // The counter shows the zero-based index, so with 40 rows the text runs from
                    // 0/40 to 39/40.
                    this.ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.CopyCylinderAuthorizations,
                        string.Format(progressViewMsgtemplate, LanguageManager["Authorizations"], i, total), "");

                    var accessesItem = accessesSourceToBeChanged[i];
					
					// Key lines, CKeys and mechanical keys are not copied. Other key types go on
					// to the side comparison, and of those only key groups and electronic keys can
					// trigger a transition.
					if(accessesItem.ID.KeyType == AccessesKeyType.KeyLine ||
						accessesItem.ID.KeyType == AccessesKeyType.CKey ||
						accessesItem.ID.KeyType == AccessesKeyType.MechanicalKey)
					{
						continue;
					}

                    var sourceCylinderAccessType = accessesItem.GetAccess(sourceCylinder.AccessesIndex);
                    var targetCylinderAccessType = accessesItem.GetAccess(targetCylinder.AccessesIndex);

                    // A row that grants nothing on either cylinder is left alone.
                    if (targetCylinderAccessType.IsEmpty() && sourceCylinderAccessType.IsEmpty())
                    {
                        continue;
                    }

                    // One pass covers the side each cylinder reports through
                    // GetLockchartAccessSide, and an EE source adds a second pass on side B for
                    // both cylinders. Only the source type is checked, so an EE target with a
                    // non-EE source gets one pass.
                    int accessesSideToCheck = 1; //A-Side
                    if (sourceCylinder.Type == CylinderType.EE)
                    {
                        //We transit both sides (A and B). We don't need to verify the B-Side non existence for forward door process
                        accessesSideToCheck = 2;
                    }

                    //invariîvel para indicar se as autorizacoes A, B, AB, são equivalentes as mesmas na ACesso de destino
                    // se nao forem, por consequencia, é necessario realizar a transicao no bluetooth para ser operacional na porta

                    for (int accessSide = 1; accessSide <= accessesSideToCheck; accessSide++)
                    {
                        LockchartAccessSide sourceCylinderAccessSide = LockchartAccessSide.None;
                        LockchartAccessSide targetCylinderAccessSide = LockchartAccessSide.None;

                        if (accessSide == 1)
                        {
                            sourceCylinderAccessSide = this.GetLockchartAccessSide(sourceCylinder);
                            targetCylinderAccessSide = this.GetLockchartAccessSide(targetCylinder);
                        }
                        else
                        {
                            sourceCylinderAccessSide = LockchartAccessSide.B;
                            targetCylinderAccessSide = LockchartAccessSide.B;
                        }

                        var sourceCylinderSideAccessType = accessesItem.GetAccess(sourceCylinder.AccessesIndex, sourceCylinderAccessSide);
                        var targetCylinderSideAccessType = accessesItem.GetAccess(targetCylinder.AccessesIndex, targetCylinderAccessSide);

                        // Taken again on each side pass and handed to Transition as the target's
                        // whole-cylinder access.
                        targetCylinderAccessType = accessesItem.GetAccess(targetCylinder.AccessesIndex);

                        // Equal side values mean the target already matches the source on this
                        // side, so this pass moves on to the B pass or the next row without a
                        // transition.
                        if (sourceCylinderSideAccessType == targetCylinderSideAccessType)
                        {
                            continue;
                        }

                        var accessSourceKeyObject = (object)null;
                        var needToTransitLockchart = false;
                        // Key groups always transition. An electronic key transitions only when
                        // its ProgrammedMode is Functional, so any other mode leaves this side
                        // unchanged.
                        if (accessesItem.ID.KeyType == AccessesKeyType.KeyGroup)
                        {
                            accessSourceKeyObject = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(accessesItem.IDSystem, accessesItem.ID.IDKey);
                            needToTransitLockchart = true;
                        }

                        if (accessesItem.ID.KeyType == AccessesKeyType.ElectronicKey)
                        {
                            accessSourceKeyObject = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(accessesItem.IDSystem, accessesItem.ID.IDKey);
                            needToTransitLockchart = ((ElectronicKey)accessSourceKeyObject).ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional;

                        }

                        if (needToTransitLockchart)
                        {
                            // Transition gets the key object, the row, the target, the target's
                            // whole access, both side values and the side being written on the
                            // target.
                            transitionLockchart.Transition(accessSourceKeyObject, accessesItem.ID.KeyType, accessesItem, targetCylinder, targetCylinderAccessType,
                           sourceCylinderSideAccessType, targetCylinderSideAccessType, targetCylinderAccessSide);

                            // After each transition the accesses service is reset and the list
                            // re-read, so later rows come from fresh data. The loop keeps indexing
                            // the new list with i and the old total, and the current accessesItem
                            // stays the object read before the reset.
                            accessesService.Reset(ProgramContext.Current.System.CurrentSystem.ID, true);
                            accessesSourceToBeChanged = accessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                        }
                    }
                }

                // Jobs are considered only when the authenticated CKey is not of type Normal; with
                // a Normal CKey the copy ends without jobs.
                if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Normal)
                {
                    //Create Jobs
                    var jobs = ServiceLocator.Current.GetService<IJobActions>().GetCylinderJobsBySystem(sourceCylinder.IDSystem);
                    // Side A gets a job when the target type is EM, EE or EX and the jobs list,
                    // read once for the source's system, holds no Reprogram job with reason
                    // Reprogramming for the target's ID on side A.
                    var isTargetCylinderACylinder = this.IsThereAkindOfASharedCylinderWithAside(targetCylinder, ElvoTor.Types.Lockchart.LockchartAccessSide.A);
                    if (isTargetCylinderACylinder)
                    {
                        //Does not exist any job with type reprogram and reason reprograming for the target cylinder. So we can create new one
                        if (jobs.FirstOrDefault(x => x.Type == ElvoTor.Types.Jobs.JobType.Reprogram &&
                                                    x.Reason == ElvoTor.Types.Jobs.JobReason.Reprogramming &&
                                                    x.IDElement == targetCylinder.ID && x.CylinderSide == ElvoTor.Types.Lockchart.LockchartAccessSide.A) == null)
                        {

                            ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(
                                         targetCylinder, ElvoTor.Types.Jobs.JobType.Reprogram,
                                         ElvoTor.Types.Jobs.JobReason.Reprogramming, 0, LockchartAccessSide.A);

                        }
                    }

                    // Side B follows the same rule for types ME, EE and _E, so an EE target can
                    // receive one job per side, two in total.
                    var isTargetCylinderBCylinder = this.IsThereAkindOfASharedCylinderWithAside(targetCylinder, ElvoTor.Types.Lockchart.LockchartAccessSide.B);
                    if (isTargetCylinderBCylinder)
                    {
                        //Does not exist any job with type reprogram and reason reprograming for the target cylinder. So we can create new one
                        if (jobs.FirstOrDefault(x => x.Type == ElvoTor.Types.Jobs.JobType.Reprogram &&
                                                    x.Reason == ElvoTor.Types.Jobs.JobReason.Reprogramming &&
                                                    x.IDElement == targetCylinder.ID && x.CylinderSide == ElvoTor.Types.Lockchart.LockchartAccessSide.B) == null)
                        {
                            ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(
                                         targetCylinder, ElvoTor.Types.Jobs.JobType.Reprogram,
                                         ElvoTor.Types.Jobs.JobReason.Reprogramming, 0, LockchartAccessSide.B);
                        }

                    }

                }


                // Refreshes the lockchart, tells the user and closes the progress view. These
                // steps run only once the loop and the job step finish without an exception.
                MessageManager.Send(new RefreshLockchartRequestMessage());

                MessageDialogManager.ShowInformation(LanguageManager[$"{nameof(CylinderActions)}_CopyCylinderAuthorizationsOperationSucceed"]);

                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CopyCylinderAuthorizations);

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                progressViewActions.ThrowProgressException(ViewProgressTaskIDs.CopyCylinderAuthorizations, ex);
            }
        }

        /// <summary>
        /// Copying onto a cylinder whose access lists are smaller than the source's needs the
        /// user's consent; otherwise the copy goes ahead without a question.
        /// </summary>
        private bool AskForWarningCopyCylinderAuthorizations(Cylinder sourceCylinder, Cylinder targetCylinder)
        {
            if (AreCylinderSizesCompatible(sourceCylinder, targetCylinder))
                return true;

            // Only a Yes answer returns true; No or any other result cancels the copy.
            return MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[$"{nameof(CylinderActions)}_CopyAuthorizationsSizesWarning"]) == Managers.MessageDialogs.Types.MessageDialogButtonType.Yes;
        }

        /// <summary>
        /// Lists the electronic and mechanical keys of the cylinder's system that the lockchart
        /// utilities say can open the cylinder, each as a KeyPersonAccessItem with its side. On any
        /// exception an error dialog is shown, the exception is logged and the items gathered so
        /// far are returned. A caller can therefore get a partial list, but never null.
        /// </summary>
        private ObservableCollection<KeyPersonAccessItem> GetCylindersWithAccessesByKey(Cylinder cylinder, bool onlyCylindersWithAutomaticOpening, bool cylinderSideA, bool onlyClosingCylinders, bool cylinderSideB)
        {

            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            var lockchartAccessesUtils = new LockchartAccessesUtils();
            var personUtils = new PersonUtils();

            var keyPersonAccess = new ObservableCollection<KeyPersonAccessItem>();

            try
            {

                var electronicKeysBySystem = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(cylinder.IDSystem);

                for (int i = 0; i < electronicKeysBySystem.Count; i++)
                {
                    var electronicKey = electronicKeysBySystem[i];
                    // Electronic keys are looked up by their own ID, and a key with no access row
                    // or an empty access on this cylinder is skipped.
                    var accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

                    if (accesses == null)
                    {
                        continue;
                    }

                    var access = accesses.GetAccess(cylinder.AccessesIndex);

                    if (access.IsEmpty())
                    {
                        continue;
                    }

                    // Planned keys and keys with ProgrammedMode None are left out even when the
                    // lockchart grants access.
                    if (electronicKey.Status == ElvoTor.Types.Keys.KeyStatus.Planned)
                    {
                        continue;
                    }

                    if (electronicKey.ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.None)
                    {
                        continue;
                    }

                    // The side flags go into the utility call here, so electronic results need no
                    // side checks afterwards. The argument order puts onlyClosingCylinders between
                    // the two side flags.
                    var canKeyOpen = lockchartAccessesUtils.CanElectronicKeyOpenCylinderForReports(cylinder, access, onlyCylindersWithAutomaticOpening, cylinderSideA, onlyClosingCylinders, cylinderSideB);

                    var cylinderSide = CylinderSide.None;
                    // Yes maps to CylinderSide.None, and Both, ASide and BSide map to their
                    // namesakes. No also leaves None and is dropped below.
                    switch (canKeyOpen)
                    {
                        case CanKeyOpenCylinderType.Yes:
                            cylinderSide = CylinderSide.None;
                            break;

                        case CanKeyOpenCylinderType.Both:
                            cylinderSide = CylinderSide.Both;
                            break;

                        case CanKeyOpenCylinderType.ASide:
                            cylinderSide = CylinderSide.ASide;
                            break;

                        case CanKeyOpenCylinderType.BSide:
                            cylinderSide = CylinderSide.BSide;
                            break;

                        default:
                            break;
                    }

                    if (canKeyOpen == CanKeyOpenCylinderType.No)
                    {
                        continue;
                    }

                    //Add to results
                    var keyPersonAccessItem = new KeyPersonAccessItem();
                    keyPersonAccessItem.IDKey = electronicKey.ID;
                    keyPersonAccessItem.KeyMark = electronicKey.Marking;
                    keyPersonAccessItem.KeyName = electronicKey.Name;
                    keyPersonAccessItem.Status = electronicKey.Status;
                    keyPersonAccessItem.ItemType = KeyListItemType.ElectronicKey;

                    // The holder's full name is shown, but a holder whose status is not Active
                    // gets the localized deleted label instead. Keys with no holder leave
                    // KeyHolderName unset.
                    if (electronicKey.KeyHolder != null)
                    {
                        keyPersonAccessItem.KeyHolderName = personUtils.GetPersonCompleteName(electronicKey.KeyHolder);
                        if (electronicKey.KeyHolder.Status != PersonStatus.Active)
                        {
                            //pessoa must appear with status "Deleted".
                            keyPersonAccessItem.KeyHolderName = LanguageManager["PersonState_Deleted"];
                        }
                    }

                    keyPersonAccessItem.Side = cylinderSide;

                    keyPersonAccess.Add(keyPersonAccessItem);

                }

                var mechanicalKeysBySystem = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysBySystem(cylinder.IDSystem);

                for (int i = 0; i < mechanicalKeysBySystem.Count; i++)
                {
                    var mechanicalKey = mechanicalKeysBySystem[i];

                    // Mechanical keys are matched through their key line, so every key on the same
                    // line reads the same access row; status and programming mode are not filtered
                    // here.
                    var accesses = accessesService.GetAccessesByID(mechanicalKey.IDSystem, AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);

                    if (accesses == null)
                    {
                        continue;
                    }

                    var access = accesses.GetAccess(cylinder.AccessesIndex);

                    if (access.IsEmpty())
                    {
                        continue;
                    }

                    // The mechanical check takes no side flags, so the side filtering happens
                    // after the switch.
                    var canKeyOpen = lockchartAccessesUtils.CanMechanicalKeyOpenCylinderForReports(cylinder, access, onlyCylindersWithAutomaticOpening, onlyClosingCylinders);

                    var cylinderSide = CylinderSide.None;
                    switch (canKeyOpen)
                    {
                        case CanKeyOpenCylinderType.Yes:
                            cylinderSide = CylinderSide.None;
                            break;

                        case CanKeyOpenCylinderType.Both:
                            cylinderSide = CylinderSide.Both;
                            break;

                        case CanKeyOpenCylinderType.ASide:
                            cylinderSide = CylinderSide.ASide;
                            break;

                        case CanKeyOpenCylinderType.BSide:
                            cylinderSide = CylinderSide.BSide;
                            break;

                        default:
                            break;
                    }

                    // A one-side result is kept only when that side was asked for, and Both only
                    // when both flags are set. For example, with cylinderSideA true and
                    // cylinderSideB false, an ASide key stays while BSide and Both keys are
                    // dropped. A Yes result maps to None and passes all three checks.
                    if (cylinderSide == CylinderSide.ASide && !cylinderSideA)
                    {
                        continue;
                    }

                    if (cylinderSide == CylinderSide.BSide && !cylinderSideB)
                    {
                        continue;
                    }

                    if (cylinderSide == CylinderSide.Both && !(cylinderSideA && cylinderSideB))
                    {
                        continue;
                    }

                    if (canKeyOpen == CanKeyOpenCylinderType.No)
                    {
                        continue;
                    }

                    //Add to results
                    var keyPersonAccessItem = new KeyPersonAccessItem();
                    keyPersonAccessItem.IDKey = mechanicalKey.ID;
                    keyPersonAccessItem.KeyMark = mechanicalKey.Marking;
                    keyPersonAccessItem.KeyName = mechanicalKey.Name;
                    keyPersonAccessItem.Status = mechanicalKey.Status;
                    keyPersonAccessItem.ItemType = KeyListItemType.MechanicalKey;
                    if (mechanicalKey.KeyHolder != null)
                    {
                        keyPersonAccessItem.KeyHolderName = personUtils.GetPersonCompleteName(mechanicalKey.KeyHolder);
                        if (mechanicalKey.KeyHolder.Status != PersonStatus.Active)
                        {
                            //pessoa must appear with status "Deleted".
                            keyPersonAccessItem.KeyHolderName = LanguageManager["PersonState_Deleted"];
                        }
                    }
                    keyPersonAccessItem.Side = cylinderSide;

                    keyPersonAccess.Add(keyPersonAccessItem);
                }

                return keyPersonAccess;
            }
            catch (Exception ex)
            {
                MessageDialogManager.ShowError(LanguageManager[$"{nameof(CylinderActions)}_GetKeysWithAccessOnCylinderError"]);
                LogManager.LogException(ex);
                return keyPersonAccess;
            }

        }

        /// <summary>
        /// Returns true for side A when the cylinder type is EM, EE or EX, and for side B when it
        /// is ME, EE or _E. Any other type or side value gives false, and EE is the only type that
        /// is true for both sides.
        /// </summary>
        private bool IsThereAkindOfASharedCylinderWithAside(Cylinder sourceCylinder, ElvoTor.Types.Lockchart.LockchartAccessSide aSide)
        {
            if (aSide == ElvoTor.Types.Lockchart.LockchartAccessSide.A)
            {
                switch (sourceCylinder.Type)
                {
                    case ElvoTor.Types.Cylinders.CylinderType.EM:
                    case ElvoTor.Types.Cylinders.CylinderType.EE:
                    case ElvoTor.Types.Cylinders.CylinderType.EX:
                        return true;
                }
            }

            if (aSide == ElvoTor.Types.Lockchart.LockchartAccessSide.B)
            {
                switch (sourceCylinder.Type)
                {
                    case ElvoTor.Types.Cylinders.CylinderType.ME:
                    case ElvoTor.Types.Cylinders.CylinderType.EE:
                    case ElvoTor.Types.Cylinders.CylinderType._E:
                        return true;
                }
            }

            return false;
        }

    }
}

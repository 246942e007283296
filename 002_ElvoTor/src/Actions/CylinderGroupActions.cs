/*
 * Creates, edits and deletes cylinder groups for a system, and builds the cylinder lists that the
 * group card shows. Create and update run their database work in private *QueryProgress methods,
 * each passed as an action to a progress view. Those methods report failures through
 * ThrowProgressException, and the public caller catches them and shows an error dialog. Each group
 * sits in one sequence of positions shared with the system's cylinders, so every membership change
 * renumbers cylinders and groups together and clears or seeds the group's slot in every Accesses
 * record. Other views learn of changes through messages sent through MessageManager.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Reports;
using ElvoTor.Managers.Views;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Cylinders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Context;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.CylinderGroups;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Types.Accesses;

using ViewProgressTasks = ElvoTor.UIModel.ViewProgressTasks;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Group CRUD actions, built on ActionsBase and the language, log, dialog, message, view and
    /// database managers it exposes. Three services are resolved lazily through the ServiceLocator
    /// and cached for the life of the instance.
    /// </summary>
    public class CylinderGroupActions : ActionsBase, ICylinderGroupActions
    {
        /// <summary>
        /// Resolved on first read and cached in the backing field below, so later reads reuse the
        /// same service instance.
        /// </summary>
        private ICylinderGroupsService m_cylinderGroupsService
        {
            get
            {
                if (m_cylinderGroupsServiceValue == null)
                {
                    m_cylinderGroupsServiceValue = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                }

                return m_cylinderGroupsServiceValue;
            }
        }
        private ICylinderGroupsService m_cylinderGroupsServiceValue;

        /// <summary>
        /// Same lazy pattern as m_cylinderGroupsService: the first read resolves ICylindersService
        /// and caches it.
        /// </summary>
        private ICylindersService m_cylindersService
        {
            get
            {
                if (m_cylindersServiceValue == null)
                {
                    m_cylindersServiceValue = ServiceLocator.Current.GetService<ICylindersService>();
                }

                return m_cylindersServiceValue;
            }
        }
        private ICylindersService m_cylindersServiceValue;

        /// <summary>
        /// Lazily resolved progress view. It shows, updates and closes the progress dialogs for the
        /// create and update tasks, and it surfaces their errors.
        /// </summary>
        private IProgressViewActions m_progressViewActions
        {
            get
            {
                if (m_progressViewActionsValue == null)
                {
                    m_progressViewActionsValue = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return m_progressViewActionsValue;
            }
        }
        private IProgressViewActions m_progressViewActionsValue;

        #region View Functions

        /// <summary>
        /// Show a view to create a new cylinder group
        /// </summary>
        public void ShowCard()
        {
            LogManager.LogTechnical("CylinderGroupActions - ShowCard");

            ViewManager.ShowViewDialog<ViewCylinderGroupCard>("");
        }

        /// <summary>
        /// Show the context menu of a cylinder group
        /// </summary>
        public void ShowContextMenu()
        {
            LogManager.LogTechnical("CylinderGroupActions - ShowContextMenu");

            ViewManager.ShowViewDialog<ViewContextMenuCylinderGroup>("");
        }

        #endregion View Functions

        #region Getters

        /// <summary>
        /// Wraps every cylinder of the system that has no group into an unchecked list item, sorted
        /// by ascending Position. If the service returns nothing, the result is an empty
        /// collection.
        /// </summary>
        public ObservableCollection<CylinderInCylinderGroupItem> GetUngroupedCylinders(int idSystem)
        {
            LogManager.LogTechnical("CylinderGroupActions - GetUngroupedCylinders");

            ObservableCollection<Cylinder> tempList = m_cylindersService.GetUngroupedCylinders(idSystem);
            // The service list is sorted here, so the card shows cylinders in their position order
            // whatever order the service returns.
            List<Cylinder> ungroupedCylinders = tempList.OrderBy(po => po.Position).ToList();

            LogManager.LogTechnical("CylinderGroupActions - GetUngroupedCylinders, temp ungruped cylinders downloaded " + tempList.Count + " records");

            ObservableCollection<CylinderInCylinderGroupItem> returnList = new ObservableCollection<CylinderInCylinderGroupItem>();

            int count = ungroupedCylinders.Count;
            for (int i = 0; i < count; i++)
            {
                CylinderInCylinderGroupItem g = new CylinderInCylinderGroupItem(ungroupedCylinders[i]);
                returnList.Add(g);
            }

            LogManager.LogTechnical("CylinderGroupActions - GetUngroupedCylinders");

            return returnList;
        }

        /// <summary>
        /// Builds the list for editing a group. The group's own cylinders come first, marked
        /// Checked and sorted by Position. They are followed by the unchecked ungrouped cylinders
        /// (IDCylinderGroup == 0), also sorted. Cylinders that belong to other groups are left out.
        /// The Checked flags are what GetSelectedUnmappedCylindersFromList later reads as the
        /// group's new membership.
        /// </summary>
        public ObservableCollection<CylinderInCylinderGroupItem> GetGroupedAndUngroupedCylinders(CylinderGroup cylinderGroup)
        {
            LogManager.LogTechnical("CylinderGroupActions - GetGroupedAndUngroupedCylinders");

            ObservableCollection<Cylinder> tempList = m_cylindersService.GetCylindersBySystem(cylinderGroup.IDSystem);

            ObservableCollection<CylinderInCylinderGroupItem> groupedList = new ObservableCollection<CylinderInCylinderGroupItem>();
            ObservableCollection<CylinderInCylinderGroupItem> finalList = new ObservableCollection<CylinderInCylinderGroupItem>();

            List<CylinderInCylinderGroupItem> itemsInGroup = new List<CylinderInCylinderGroupItem>();

            int count = tempList.Count;
            for (int i = 0; i < count; i++)
            {
                Cylinder cylinder = tempList[i];

                // First pass keeps only the members of this group and pre-checks them.
                if (cylinder.IDCylinderGroup == cylinderGroup.ID)
                {
                    CylinderInCylinderGroupItem item = new CylinderInCylinderGroupItem(cylinder);
                    item.Checked = true;
                    groupedList.Add(item);
                }
            }

            itemsInGroup = groupedList.OrderBy(po => po.Cylinder.Position).ToList();

            foreach (CylinderInCylinderGroupItem item in itemsInGroup)
            {
                finalList.Add(item);
            }

            // Both buffers are emptied so the second pass can reuse them for the ungrouped
            // cylinders without mixing in the group's members.
            groupedList.Clear();
            itemsInGroup.Clear();

            for (int i = 0; i < count; i++)
            {
                Cylinder cylinder = tempList[i];

                // Zero in IDCylinderGroup marks a cylinder with no group. These items are added
                // unchecked after the group's members.
                if (cylinder.IDCylinderGroup == 0)
                {
                    CylinderInCylinderGroupItem item = new CylinderInCylinderGroupItem(cylinder);
                    groupedList.Add(item);
                }
            }

            itemsInGroup = groupedList.OrderBy(po => po.Cylinder.Position).ToList();

            foreach (CylinderInCylinderGroupItem item in itemsInGroup)
            {
                finalList.Add(item);
            }

            LogManager.LogTechnical("CylinderGroupActions - GetGroupedAndUngroupedCylinders");

            return finalList;
        }

        #endregion Getters

        #region Insert / Update / Delete

        /// <summary>
        /// Returns false, with an information dialog, if another group in the same system already
        /// has this name. Otherwise it runs CreateCylinderGroupQueryProgress inside a progress view
        /// and returns true once that view has returned. Any exception that escapes the progress
        /// view is logged, shown as an error, and turns into false.
        /// </summary>
        public bool CreateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroup");

            // The duplicate check looks the name up by system ID, since a new group has no ID yet
            // to exclude. The update path uses the overload that takes the group itself.
            if (m_cylinderGroupsService.ExistsCylinderGroupName(cylinderGroup.IDSystem, cylinderGroup.Name))
            {
                LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroup, Exists");

                MessageDialogManager.ShowInformation(LanguageManager["Already_exists_a_cylinder_group_with_the_specified_name__"]);

                // Closes any progress view already open under this task ID, so none stays on
                // screen after the early return.
                m_progressViewActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup);

                return false;
            }

            // Deferred so the database work runs inside the progress view opened below, not before
            // it.
            Action breakPointAction = () =>
            {
                CreateCylinderGroupQueryProgress(cylinderGroup, MappedAndUnmappedCylinders);
            };

            try
            {
                LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroup, Showing progress view");

                // The work action is passed as the fifth argument.
                // CreateCylinderGroupQueryProgress closes this view itself on success, or calls
                // ThrowProgressException on failure, and that failure is caught below.
                m_progressViewActions.ShowProgressView(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager["Loading__Please_wait__"], false, LanguageManager["Writing_the_cylinder_group_in_the_database_"], breakPointAction, true);

                LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroup, Closed progress view");

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroup, An error has happened in view progress");

                MessageDialogManager.ShowError(LanguageManager["A_problem_has_occurred_trying_to_write_the_cylinder_group"]);

                return false;
            }
        }

        /// <summary>
        /// Mirrors CreateCylinderGroup for an existing group. The name check uses the overload that
        /// takes the group, then UpdateCylinderGroupQueryProgress runs under the
        /// UpdateCylinderGroup progress task. The method returns true once the progress view
        /// returns, and false after a duplicate name or a caught exception.
        /// </summary>
        public bool UpdateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroup");

            // This overload receives the group itself, so its own current name can be told apart
            // from another group's name.
            if (m_cylinderGroupsService.ExistsCylinderGroupName(cylinderGroup, cylinderGroup.Name))
            {
                LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroup, Exists");

                MessageDialogManager.ShowInformation(LanguageManager["Already_exists_a_cylinder_group_with_the_specified_name__"]);

                m_progressViewActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup);

                return false;
            }

            Action breakPointAction = () =>
            {
                UpdateCylinderGroupQueryProgress(cylinderGroup, MappedAndUnmappedCylinders);
            };

            try
            {
                LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroup, Showing progress view");

                m_progressViewActions.ShowProgressView(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup, LanguageManager["Loading__Please_wait__"], false, LanguageManager["Updating_the_cylinder_group_in_the_database_"], breakPointAction, true);

                LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroup, Closed progress view");

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroup, An error has happened in view progress");

                MessageDialogManager.ShowError(LanguageManager["A_problem_has_occurred_trying_to_update_the_cylinder_group"]);

                return false;
            }
        }

        /// <summary>
        /// Deletes a group only when it has no cylinders. Otherwise it tells the user to unlink
        /// them first and does nothing. With showMessage true, the user must also confirm and is
        /// told when the delete succeeds. Any exception in the delete is logged and shown as an
        /// error dialog.
        /// </summary>
        public void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroup, bool showMessage = true)
        {
            LogManager.LogTechnical("CylinderGroupActions - DeleteCylinderGroup");

            ObservableCollection<Cylinder> cylinders = m_cylindersService.GetCylindersByCylinderGroup(cylinderGroup.UnderlyingCylinderGroup);
            // Any linked cylinder blocks the delete, so no cylinder is left pointing at a removed
            // group.
            if (cylinders.Count > 0)
            {
                LogManager.LogTechnical("CylinderGroupActions - DeleteCylinderGroup, Cannot remove the cylinder group has cylinders");

                MessageDialogManager.ShowInformation(LanguageManager["All_the_cylinders_linked_to_the_cylinder_group_must_be_unlinked_before_removing_the_cylinder_group__"]);

                return;
            }

            if (showMessage)
            {
                // Any answer other than Yes, including closing the dialog, cancels the delete
                // before anything is written.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["Do_you_want_to_remove_this_cylinder_group__"]) != Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                {
                    return;
                }
            }

            try
            {
                // The group delete, the access clearing and the position shifts all run inside one
                // transaction scope.
                using (DatabaseManager.GenerateTransactionScope())
                {
                    LogManager.LogTechnical("CylinderGroupActions - DeleteCylinderGroup, Mark cylinder group as deleted");

                    m_cylinderGroupsService.DeleteCylinderGroup(cylinderGroup.UnderlyingCylinderGroup);

                    // Clearing the group's access slots runs in its own progress view. On failure
                    // that helper has already shown the error, so this method returns without
                    // shifting positions or sending the deleted message.
                    if (!DeleteCylinderGroupsAccesses(cylinderGroup.UnderlyingCylinderGroup))
                    {
                        return;
                    }

                    // Every cylinder and group after the removed group's position moves back by
                    // one, in the database and in memory. For example, with the group at position
                    // 4, items at 5 and 6 become 4 and 5, so the shared sequence has no gap.
                    m_cylindersService.MoveCylinderPositionsInDB(cylinderGroup.UnderlyingCylinderGroup.IDSystem, cylinderGroup.UnderlyingCylinderGroup.Position, -1);
                    m_cylinderGroupsService.MoveCylinderGroupPositionsInDB(cylinderGroup.UnderlyingCylinderGroup.IDSystem, cylinderGroup.UnderlyingCylinderGroup.Position, -1);
                    m_cylindersService.MoveCylinderPositionsInMemory(cylinderGroup.UnderlyingCylinderGroup.IDSystem, cylinderGroup.UnderlyingCylinderGroup.Position, -1);
                    m_cylinderGroupsService.MoveCylinderGroupPositionsInMemory(cylinderGroup.UnderlyingCylinderGroup.IDSystem, cylinderGroup.UnderlyingCylinderGroup.Position, -1);
                }

                // The message is sent only after the transaction scope has been disposed, so
                // listeners see the deletion after the database work.
                MessageManager.Send(new CylinderGroupDeletedMessage(cylinderGroup));

                LogManager.LogTechnical("CylinderGroupActions - DeleteCylinderGroup, Deleted completed");

                LogManager.LogBusiness(new LogBusinessDeleteCylinderGroupMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "Cylinder_group", LogBusinessEntityType.CylinderGroup, new LogBusinessCustomEntityIDInformation(new CylinderGroupCustomIDGenerator().GenerateCustomIdentity(cylinderGroup.UnderlyingCylinderGroup))));

                if (showMessage)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["The_cylinder_group_has_been_deleted_successfully__"]);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("CylinderGroupActions - DeleteCylinderGroup, An error has happened in deleting a cylinderGroup");

                MessageDialogManager.ShowError(LanguageManager["A_problem_has_occurred_trying_to_delete_the_cylinder_group"]);
            }
        }

        #endregion Insert / Update / Delete

        #region Private Functions

        /// <summary>
        /// Returns the Cylinder of every item whose Checked flag is set, in list order, whether or
        /// not it is already in a group. Both create and update use this result as the group's full
        /// new membership. An empty collection gives an empty list.
        /// </summary>
        private List<Cylinder> GetSelectedUnmappedCylindersFromList(ObservableCollection<CylinderInCylinderGroupItem> cylinders)
        {
            List<Cylinder> returnList = new List<Cylinder>();

            int count = cylinders.Count;

            for (int i = 0; i < count; i++)
            {
                if (cylinders[i].Checked)
                {
                    returnList.Add(cylinders[i].Cylinder);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Runs DeleteCylinderGroupsAccessesQueryProgress in a progress view under the
        /// DeleteCylinderGroupAccesses task. It returns true when the view returns normally. On any
        /// exception it logs the error, shows an error dialog and returns false, and
        /// DeleteCylinderGroup relies on that false to stop.
        /// </summary>
        private bool DeleteCylinderGroupsAccesses(CylinderGroup cylinderGroup)
        {
            IProgressViewActions viewProgress = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                LogManager.LogTechnical("CylinderGroupActions - DeleteCylindersAccesses, Update the accesses");

                viewProgress.ShowProgressView(ViewProgressTasks.ViewProgressTaskIDs.DeleteCylinderGroupAccesses, LanguageManager["Loading__Please_wait__"], false, LanguageManager["Updating_the_accesses_"], () =>
                {
                    DeleteCylinderGroupsAccessesQueryProgress(cylinderGroup);
                }, true);

                LogManager.LogTechnical("CylinderGroupActions - DeleteCylindersAccesses, Closed progress view");

                return true;
            }
            catch (System.Reflection.TargetInvocationException te)
            {
                LogManager.LogException(te.InnerException);

                LogManager.LogTechnical("CylinderGroupActions - DeleteCylindersAccesses, An error has happened in view progress TargetInvocationException");

                MessageDialogManager.ShowError(LanguageManager["A_problem_has_occurred_trying_to_update_the_accesses__Please_close_the_program_and_retry_"]);

                return false;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("CylinderGroupActions - DeleteCylindersAccesses, An error has happened in view progress");

                MessageDialogManager.ShowError(LanguageManager["A_problem_has_occurred_trying_to_update_the_accesses__Please_close_the_program_and_retry_"]);

                return false;
            }
        }

        /// <summary>
        /// Compares by ID, not by reference, so a cylinder loaded separately from the group's
        /// member list still counts as a member.
        /// </summary>
        private bool DoesGroupHaveCylinder(ObservableCollection<Cylinder> cylinders, Cylinder cylinder)
        {
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                if (cylinders[i].ID == cylinder.ID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if no cylinder in the list has the ID of the given cylinder
        /// </summary>
        private bool ExistsCylinderInList(List<Cylinder> cylinders, Cylinder cylinder)
        {
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                if (cylinders[i].ID == cylinder.ID)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the next ungrouped cylinder position given a cylinder
        /// </summary>
        private int GetNextUngroupedCylinderPosition(Cylinder cylinder)
        {
            ObservableCollection<Cylinder> cylinders = m_cylindersService.GetCylindersBySystem(cylinder.IDSystem);

            int count = cylinders.Count;

            int ungroupedCylinders = 0;

            for (int i = 0; i < count; i++)
            {
                Cylinder g = cylinders[i];

                if (g.IDCylinderGroup == 0)
                {
                    ungroupedCylinders++;

                    if (g.ID > cylinder.ID)
                    {
                        return g.Position;
                    }
                }
            }

            return ungroupedCylinders;
        }

        #endregion Private Functions

        #region Progress
        /// <summary>
        /// Runs inside the progress view opened by CreateCylinderGroup. It assigns the group a new
        /// ID and access index and computes its position. It seeds the group's access slot, moves
        /// the checked cylinders behind the group, and renumbers the remaining cylinders and groups
        /// before inserting the new group. Any exception is handed to ThrowProgressException for
        /// the CreateCylinderGroup task, so the caller's catch reports it.
        /// </summary>
        private void CreateCylinderGroupQueryProgress(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            try
            {
                // These services are resolved locally instead of through the cached properties, so
                // this work uses the instances the locator hands out at this point.
                IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                m_progressViewActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager["Loading__Please_wait__"], "");

                // Both counts use the IDSystem passed in. IDSystem is overwritten with the current
                // system's ID only later, inside the transaction.
                int cylinderCount = cylindersService.CountCylinders(cylinderGroup.IDSystem);
                int cylinderGroupCount = cylinderGroupsService.CountCylinderGroups(cylinderGroup.IDSystem);

                // Only checked items become members. Their positions are captured now, before the
                // loop below changes them, because the group renumbering later needs the original
                // values.
                List<Cylinder> mappedCylinders = GetSelectedUnmappedCylindersFromList(MappedAndUnmappedCylinders);

                List<int> mappedCylindersPosition = new List<int>();

                foreach (Cylinder c in mappedCylinders)
                {
                    mappedCylindersPosition.Add(c.Position);
                }

                int nexCylinderPositionToMove = 0;

                using (DatabaseManager.GenerateTransactionScope())
                {
                    cylinderGroup.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;

                    LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroupQueryProgress, Get and update the cylinder counters for each systemObject");

                    ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                    // The ID and the access index come from the system counters.
                    // UpdateSystemCounters writes the advanced counters back inside the same
                    // transaction.
                    int idCylinderGroup = systemCountersService.GetNextIDCylinderGroup(cylinderGroup.IDSystem);

                    cylinderGroup.ID = idCylinderGroup;
                    cylinderGroup.AccessesIndex = systemCountersService.GetNextCylinderAccessesIndex(cylinderGroup.IDSystem);
                    // The group takes the position just after all items that stay at the top
                    // level, and its cylinders follow it. Example: 5 cylinders, 1 existing group
                    // and 2 selected give 5 + 1 − 2 + 1 = 5, so the group is at 5 and its
                    // cylinders go to 6 and 7.
                    cylinderGroup.Position = cylinderCount + cylinderGroupCount - mappedCylinders.Count + 1;
                    nexCylinderPositionToMove = cylinderGroup.Position + 1;
                    cylinderGroup.CylinderQty = mappedCylinders.Count;

                    LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroupQueryProgress, Updated the system counters in systemObjects");

                    systemCountersService.UpdateSystemCounters();

                    m_progressViewActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager["Updating_the_accesses_"], "");

                    //Update the accesses in the system
                    ObservableCollection<Accesses> accessesBySystem = accessesService.GetAccessesBySystem(cylinderGroup.IDSystem);
                    int accessesCount = accessesBySystem.Count;
                    // cylinderCount is reused here as the number of selected cylinders for the
                    // access scan. It is reassigned again further down.
                    cylinderCount = mappedCylinders.Count;

                    // For each access record, if any selected cylinder has a non-empty entry at
                    // its AccessesIndex, the group's slot is set to
                    // AccessTypes.Get(AccessType.Empty) and saved. Records where every selected
                    // cylinder is empty are not written.
                    for (int i = 0; i < accessesCount; i++)
                    {
                        Accesses access = accessesBySystem[i];
                        bool anyNonEmptyAccess = false;

                        for (int j = 0; j < cylinderCount; j++)
                        {
                            Cylinder cylinder = mappedCylinders[j];

                            if (access.GetAccess(cylinder.AccessesIndex).IsEmpty())
                            {
                                continue;
                            }

                            anyNonEmptyAccess = true;

                            break;
                        }

                        if (anyNonEmptyAccess)
                        {
                            access.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Empty));

                            accessesService.UpdateAccesses(access);
                        }
                    }

                    m_progressViewActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager["Updating_the_cylinders_"], "");

                    //Update the cylinders, put the cylinderGroup behind the mapped cylinders, and put the unmapped ones behind
                    List<Cylinder> cylindersBySystem = cylindersService.GetCylindersBySystem(cylinderGroup.IDSystem).OrderBy(po => po.Position).ToList();
                    List<Cylinder> cylindersToBeMapped = new List<Cylinder>();
                    List<Cylinder> cylindersToBeUnmapped = new List<Cylinder>();

                    cylinderCount = cylindersBySystem.Count;

                    // Counts the selected cylinders met so far. Each later unselected cylinder
                    // moves back by that many places to fill the gaps.
                    int unmappedPosition = 0;

                    m_progressViewActions.SetProgressViewBarMode(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, true, false);

                    string labelString = LanguageManager["Updating_the_cylinders_Processing_x_of_y"];

                    string labelToSet = string.Format(labelString, 0, cylinderCount);

                    m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 0, cylinderCount, 0);

                    //Process all the cylinders in the system
                    for (int i = 0; i < cylinderCount; i++)
                    {
                        labelToSet = string.Format(labelString, i + 1, cylinderCount);
                        m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 1, cylinderCount, i + 1);
                        Cylinder cylinder = cylindersBySystem[i];

                        // Selected cylinders get the new group ID and take consecutive positions
                        // after the group. Membership is tested with List.Contains, so it relies
                        // on Cylinder's equality against the objects taken from the checked list.
                        if (mappedCylinders.Contains(cylinder))
                        {
                            cylinder.IDCylinderGroup = idCylinderGroup;
                            cylindersService.ChangeParentCylinderGroup(cylinderGroup.IDSystem, cylinder, 0, cylinderGroup.ID);

                            cylinder.Position = nexCylinderPositionToMove;

                            nexCylinderPositionToMove++;

                            cylindersToBeMapped.Add(cylinder);

                            unmappedPosition++;
                        }
                        else if (unmappedPosition > 0)
                        {
                            // Net shift is −unmappedPosition. The extra 1000000 is subtracted now
                            // and added back in the third pass. Example: positions 1–5 with 2 and
                            // 4 selected leave 1 unchanged and turn 3 into 2 and 5 into 3. During
                            // the first pass, 3 is stored as 2 − 1000000, far outside the ordinary
                            // position range.
                            cylinder.Position -= unmappedPosition + 1000000;

                            cylindersToBeUnmapped.Add(cylinder);
                        }
                    }

                    // The unmapped count appears twice because those cylinders are written twice:
                    // once with the offset position and once with the restored one.
                    int totalCylinders = cylindersToBeUnmapped.Count + cylindersToBeMapped.Count + cylindersToBeUnmapped.Count;

                    int actualCylinder = 0;

                    labelString = LanguageManager["Updating_the_cylinders__processing_x_of_y_"];

                    labelToSet = string.Format(labelString, actualCylinder, totalCylinders);
                    m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 0, totalCylinders, actualCylinder);

                    cylinderCount = cylindersToBeUnmapped.Count;
                    // First pass writes the unselected, shifted cylinders with their offset
                    // positions, from the highest list index down.
                    for (int i = cylinderCount - 1; i >= 0; i--)
                    {
                        actualCylinder++;
                        labelToSet = string.Format(labelString, actualCylinder, totalCylinders);
                        m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 0, totalCylinders, actualCylinder);

                        cylindersService.UpdateCylinder(cylindersToBeUnmapped[i]);
                    }

                    // Second pass writes the selected cylinders with their group ID and new
                    // positions, while the shifted cylinders are still stored at offset values.
                    cylinderCount = cylindersToBeMapped.Count;
                    for (int i = cylinderCount - 1; i >= 0; i--)
                    {
                        actualCylinder++;
                        labelToSet = string.Format(labelString, actualCylinder, totalCylinders);
                        m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 0, totalCylinders, actualCylinder);

                        cylindersService.UpdateCylinder(cylindersToBeMapped[i]);
                    }

                    cylinderCount = cylindersToBeUnmapped.Count;

                    // Third pass adds the 1000000 back and writes each shifted cylinder again, so
                    // it ends at its net position.
                    for (int i = cylinderCount - 1; i >= 0; i--)
                    {
                        actualCylinder++;
                        labelToSet = string.Format(labelString, actualCylinder, totalCylinders);
                        m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 0, totalCylinders, actualCylinder);

                        cylindersToBeUnmapped[i].Position = cylindersToBeUnmapped[i].Position + 1000000;

                        cylindersService.UpdateCylinder(cylindersToBeUnmapped[i]);
                    }

                    // The groups are read before CreateCylinderGroup inserts the new one, so the
                    // new group's position is never adjusted by this loop.
                    ObservableCollection<CylinderGroup> cylinderGroupsBySystem = cylinderGroupsService.GetCylinderGroupsBySystem(cylinderGroup.IDSystem);
                    List<CylinderGroup> cylinderGroups = cylinderGroupsBySystem.ToList();

                    cylinderGroupCount = cylinderGroupsBySystem.Count;

                    labelString = LanguageManager["Updating_the_cylinder_groups__processing_x_of_y_"];

                    labelToSet = string.Format(labelString, 0, cylinderGroupCount);

                    for (int i = 0; i < cylinderGroupCount; i++)
                    {
                        labelToSet = string.Format(labelString, i + 1, cylinderGroupCount);
                        m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, labelToSet, 0, cylinderGroupCount, i + 1);
                        CylinderGroup group = cylinderGroups[i];

                        int unmappedPositions = 0;

                        // Each group moves back by the number of selected cylinders that sat
                        // before it, since they now follow the new group. Example: a group at 6
                        // with selected cylinders originally at 2 and 4 moves to 4.
                        foreach (int mappedPosition in mappedCylindersPosition)
                        {
                            if (mappedPosition < group.Position)
                            {
                                unmappedPositions++;
                            }
                        }

                        if (unmappedPositions > 0)
                        {
                            group.Position = group.Position - unmappedPositions;
                        }

                        // Every group is written back, including those whose position did not
                        // change.
                        cylinderGroupsService.UpdateCylinderGroup(group);
                    }

                    LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroupQueryProgress, Insert into the DB the cylinderGroup");

                    // The insert happens last, after all other rows have been renumbered, and
                    // still inside the transaction.
                    cylinderGroupsService.CreateCylinderGroup(cylinderGroup);
                }

                LogManager.LogTechnical("CylinderGroupActions - CreateCylinderGroupQueryProgress, Cylinder group created completed");

                //Send message for the list to be updated
                MessageManager.Send(new CylinderGroupCreatedMessage(cylinderGroup, mappedCylinders));
                
                LogManager.LogBusiness(new LogBusinessCreateCylinderGroupMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "Cylinder_group_created", LogBusinessEntityType.CylinderGroup, new LogBusinessCustomEntityIDInformation(new CylinderGroupCustomIDGenerator().GenerateCustomIdentity(cylinderGroup))));

                MessageDialogManager.ShowInformation(LanguageManager["__Cylinder_group_created_ok"]);

                // The success path closes its own progress view. On the error path,
                // ThrowProgressException below handles the view instead.
                m_progressViewActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup);
            }
            catch (Exception ex)
            {
                m_progressViewActions.ThrowProgressException(ViewProgressTasks.ViewProgressTaskIDs.CreateCylinderGroup, ex);
            }
        }

        /// <summary>
        /// Runs inside the progress view opened by UpdateCylinderGroup. It compares the checked
        /// list with the group's current members to find added and removed cylinders. It then moves
        /// removed cylinders to the end and places added ones at the end of the group block,
        /// shifting everything in between. Finally it writes the changed cylinders and groups and
        /// updates the group's access slot. Failures go to ThrowProgressException for the
        /// UpdateCylinderGroup task.
        /// </summary>
        private void UpdateCylinderGroupQueryProgress(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            try
            {
                IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                m_progressViewActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup, LanguageManager["Loading__Please_wait__"], "");

                ObservableCollection<Cylinder> cylindersByCylinderGroup = m_cylindersService.GetCylindersByCylinderGroup(cylinderGroup);
                List<Cylinder> mappedCylinders = GetSelectedUnmappedCylindersFromList(MappedAndUnmappedCylinders);

                List<Cylinder> deletedCylinders = new List<Cylinder>();
                List<Cylinder> newCylinders = new List<Cylinder>();

                // Taken from the caller's object before that object is replaced below. The final
                // quantity is computed from this value.
                int oldCylinderQty = cylinderGroup.CylinderQty;

                using (DatabaseManager.GenerateTransactionScope())
                {
                    LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroupQueryProgress, Updating the cylinder and the cylinderGroup");

                    //First, update the associated cylinders and check the deleted and added cylinders
                    int count = mappedCylinders.Count;
                    // Checked cylinders that are not yet members, matched by ID, are the
                    // additions.
                    for (int i = 0; i < count; i++)
                    {
                        if (!DoesGroupHaveCylinder(cylindersByCylinderGroup, mappedCylinders[i]))
                        {
                            newCylinders.Add(mappedCylinders[i]);
                        }
                    }

                    LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroupQueryProgress, Search the deleted cylinders");

                    int newCylinderCount = cylindersByCylinderGroup.Count;
                    // ExistsCylinderInList returns true here for a current member whose ID is
                    // absent from the checked list, so each such member is recorded as removed.
                    for (int i = 0; i < newCylinderCount; i++)
                    {
                        if (ExistsCylinderInList(mappedCylinders, cylindersByCylinderGroup[i]))
                        {
                            deletedCylinders.Add(cylindersByCylinderGroup[i]);
                        }
                    }

                    var temporalCylinderGroups = m_cylinderGroupsService.GetCylinderGroupsBySystem(cylinderGroup.IDSystem);
                    var temporalNameCylinderGroup = cylinderGroup.Name;
                    // Swaps in the group object from the service's own list, keeping only the
                    // edited name. That way the position shifts applied to temporalCylinderGroups
                    // below also reach this group. If no group has this ID, indexing [0] throws,
                    // and ThrowProgressException reports it.
                    cylinderGroup = temporalCylinderGroups.Where(cylinderGroup1 => cylinderGroup1.ID == cylinderGroup.ID).ToList()[0];
                    cylinderGroup.Name = temporalNameCylinderGroup;

                    List<Cylinder> changedCylinderList = new List<Cylinder>();
                    List<CylinderGroup> changedGroupList = new List<CylinderGroup>();

                    // Sorted by Position. The shifts below change this list's objects in place,
                    // and changedCylinderList collects those objects for saving.
                    var allCylinders = m_cylindersService.GetCylindersBySystem(cylinderGroup.IDSystem).OrderBy(po => po.Position).ToList();

                    newCylinderCount = deletedCylinders.Count;

                    //For each cylinder removed from the group, close its gap and move it to the last position
                    for (int i = 0; i < newCylinderCount; i++)
                    {
                        Cylinder cylinder = deletedCylinders[i];
                        // The removed cylinder leaves the group. Every cylinder and group after
                        // its position then moves back by one to close the gap.
                        cylinder.IDCylinderGroup = 0;

                        //For all the cylinderGroup elements in this system that are behind it and non of them are the one we are deleting, push it
                        //Update the cylinders
                        int cylinderCount = allCylinders.Count;
                        for (int j = 0; j < cylinderCount; j++)
                        {
                            if (allCylinders[j].ID != cylinder.ID && allCylinders[j].Position > cylinder.Position)
                            {
                                Cylinder temp = allCylinders[j];
                                temp.Position--;

                                if (!changedCylinderList.Any(po => po.ID == temp.ID))
                                {
                                    changedCylinderList.Add(allCylinders[j]);
                                }
                            }
                        }

                        //Update the cylinderGroups
                        int cylinderGroupCount = temporalCylinderGroups.Count;
                        for (int j = 0; j < cylinderGroupCount; j++)
                        {
                            if (temporalCylinderGroups[j].Position > cylinder.Position)
                            {
                                CylinderGroup temp = temporalCylinderGroups[j];
                                temp.Position--;

                                if (!changedGroupList.Any(po => po.ID == temp.ID))
                                {
                                    changedGroupList.Add(temporalCylinderGroups[j]);
                                }
                            }
                        }

                        // The removed cylinder goes to the last slot of the combined sequence.
                        // Example: 6 cylinders and 2 groups put it at 8.
                        cylinder.Position = allCylinders.Count + temporalCylinderGroups.Count;

                        if (!changedCylinderList.Any(po => po.ID == cylinder.ID))
                        {
                            // The object saved is the matching entry from allCylinders, found by
                            // ID, so the write uses the instance that received the position
                            // shifts.
                            changedCylinderList.Add(allCylinders.Where(po => po.ID == cylinder.ID).ToList()[0]);
                        }
                    }

                    //Check the added cylinders
                    var orderedAddedCylinders = newCylinders.OrderBy(po => po.Position).ToList();

                    newCylinders.Clear();

                    foreach (var cylinder in orderedAddedCylinders)
                    {
                        newCylinders.Add(cylinder);
                    }

                    newCylinderCount = newCylinders.Count;

                    //For each cylinder added, a new position will be calculated
                    for (int i = 0; i < newCylinderCount; i++)
                    {
                        Cylinder cylinder = newCylinders[i];
                        // Each added cylinder first vacates its old position, so items after it
                        // move back by one.
                        cylinder.IDCylinderGroup = cylinderGroup.ID;

                        //First, close the gap left by this cylinder in its old position
                        int cylinderCount = allCylinders.Count;
                        for (int j = 0; j < cylinderCount; j++)
                        {
                            if (allCylinders[j].ID != cylinder.ID && allCylinders[j].Position > cylinder.Position)
                            {
                                Cylinder temp = allCylinders[j];
                                temp.Position--;

                                if (!changedCylinderList.Any(po => po.ID == temp.ID))
                                {
                                    changedCylinderList.Add(allCylinders[j]);
                                }
                            }
                        }

                        int cylinderGroupCount = temporalCylinderGroups.Count;
                        for (int j = 0; j < cylinderGroupCount; j++)
                        {
                            if (temporalCylinderGroups[j].Position > cylinder.Position)
                            {
                                CylinderGroup temp = temporalCylinderGroups[j];
                                temp.Position--;

                                if (!changedGroupList.Any(po => po.ID == temp.ID))
                                {
                                    changedGroupList.Add(temporalCylinderGroups[j]);
                                }
                            }
                        }

                        //Put the cylinder in the last position of the cylinders of this cylinderGroup
                        cylinder.Position = cylinderGroup.Position + cylinderGroup.CylinderQty - deletedCylinders.Count + (i + 1);

                        int cylinder1Count = allCylinders.Count;
                        for (int j = 0; j < cylinder1Count; j++)
                        {
                            // The matching entry in allCylinders takes the new position. Every
                            // other cylinder and group at or after that position moves forward by
                            // one to make room.
                            if (allCylinders[j].ID == cylinder.ID)
                            {
                                allCylinders[j].Position = cylinder.Position;

                                if (!changedCylinderList.Any(po => po.ID == cylinder.ID))
                                {
                                    changedCylinderList.Add(allCylinders[j]);
                                }
                            }
                            else if (allCylinders[j].Position >= cylinder.Position)
                            {
                                Cylinder temp = allCylinders[j];
                                temp.Position++;

                                if (!changedCylinderList.Any(po => po.ID == temp.ID))
                                {
                                    changedCylinderList.Add(allCylinders[j]);
                                }
                            }
                        }

                        int cylinderGroup1Count = temporalCylinderGroups.Count;
                        for (int j = 0; j < cylinderGroup1Count; j++)
                        {
                            if (temporalCylinderGroups[j].Position >= cylinder.Position)
                            {
                                CylinderGroup temp = temporalCylinderGroups[j];
                                temp.Position++;

                                if (!changedGroupList.Any(po => po.ID == temp.ID))
                                {
                                    changedGroupList.Add(temporalCylinderGroups[j]);
                                }
                            }
                        }


                    }

                    //Updates all the cylinders in the list
                    changedCylinderList.Sort((po1, po2) => po1.Position.CompareTo(po2.Position));
                    int totalCylinders = changedCylinderList.Count;
                    int actualCylinder = 0;
                    string labelString = LanguageManager["Updating_the_cylinders_Processing_x_of_y"];

                    string labelToSet = string.Format(labelString, actualCylinder, totalCylinders);

                    m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup, labelToSet, 0, totalCylinders, actualCylinder);

                    if (changedCylinderList.Count > 0)
                    {
                        // The same call delete uses with −1 is used here to move every stored
                        // position from the lowest changed one by 15000. Each changed cylinder is
                        // then written with its final position.
                        m_cylindersService.MoveCylinderPositionsInDB(changedCylinderList[0].IDSystem, changedCylinderList[0].Position, 15000);
                    }
                       

                    for (int i = 0; i < changedCylinderList.Count; i++)
                    {
                        actualCylinder++;
                        labelToSet = string.Format(labelString, actualCylinder, totalCylinders);
                        m_progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup, labelToSet, 0, totalCylinders, actualCylinder);

                        m_cylindersService.UpdateCylinder(changedCylinderList[i]);
                    }

                    // New member count is the old count plus additions minus removals. Example: 3
                    // + 2 − 1 = 4.
                    cylinderGroup.CylinderQty = oldCylinderQty + newCylinderCount - deletedCylinders.Count;

                    if (!changedGroupList.Any(po => po.ID == cylinderGroup.ID))
                    {
                        changedGroupList.Add(cylinderGroup);
                    }

                    cylinderGroup.CylinderQty = oldCylinderQty + newCylinderCount - deletedCylinders.Count;

                    if (!changedGroupList.Any(po => po.ID == cylinderGroup.ID))
                    {
                        changedGroupList.Add(cylinderGroup);
                    }
                    else
                    {
                        // If the group was already collected through a position shift, the
                        // quantity is set on the collected entry too.
                        List<CylinderGroup> cylinderGroups = changedGroupList.Where(x => x.ID == cylinderGroup.ID).ToList();
                        cylinderGroups[0].CylinderQty = oldCylinderQty + newCylinderCount - deletedCylinders.Count;
                    }

                    changedGroupList.Sort((po1, po2) => po1.Position.CompareTo(po2.Position));

                    if (changedGroupList.Count > 0)
                    {
                        // The bulk group move runs only when membership actually changed. A rename
                        // alone just rewrites the groups in the list.
                        if (newCylinderCount > 0 || deletedCylinders.Count > 0)
                        {
                            ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInDB(cylinderGroup.IDSystem, changedGroupList[0].Position, 15000);
                        }
                    }
                    
                    //Saving the rest of the changeGroups
                    for (int i = 0; i < changedGroupList.Count; i++)
                    {
                        m_cylinderGroupsService.UpdateCylinderGroup(changedGroupList[i]);
                    }

                    m_progressViewActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup, LanguageManager["Updating_the_accesses_"], "");

                    //Update the accesses in the system
                    ObservableCollection<Accesses> accessesBySystem = accessesService.GetAccessesBySystem(cylinderGroup.IDSystem);
                    int accessesCount = accessesBySystem.Count;

                    // The group's access slot is seeded only from added cylinders, the same way as
                    // in create. If the group ended up with no cylinders, the slot is reset with
                    // AccessTypes.GetEmpty(). Otherwise the record is left as it was.
                    for (int i = 0; i < accessesCount; i++)
                    {
                        Accesses access = accessesBySystem[i];
                        bool anyNonEmptyAccess = false;

                        for (int j = 0; j < newCylinderCount; j++)
                        {
                            Cylinder cylinder = newCylinders[j];

                            if (access.GetAccess(cylinder.AccessesIndex).IsEmpty())
                            {
                                continue;
                            }

                            anyNonEmptyAccess = true;

                            break;
                        }

                        if (anyNonEmptyAccess)
                        {
                            access.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Empty));

                            accessesService.UpdateAccesses(access);
                        }
                        else if (cylinderGroup.CylinderQty == 0)
                        {
                            access.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());

                            accessesService.UpdateAccesses(access);
                        }
                    }
                }

                LogManager.LogTechnical("CylinderGroupActions - UpdateCylinderGroupQueryProgress, Updating the cylinder group completed");

                LogManager.LogBusiness(new LogBusinessUpdateCylinderGroupMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "Cylinder_group", LogBusinessEntityType.CylinderGroup, new LogBusinessCustomEntityIDInformation(new CylinderGroupCustomIDGenerator().GenerateCustomIdentity(cylinderGroup))));

                MessageDialogManager.ShowInformation(LanguageManager["__Cylinder_group_updated_ok"]);

                //Send message for the list to be updated
                MessageManager.Send(new CylinderGroupUpdatedMessage(cylinderGroup, mappedCylinders));

                m_progressViewActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup);
            }
            catch (Exception ex)
            {
                m_progressViewActions.ThrowProgressException(ViewProgressTasks.ViewProgressTaskIDs.UpdateCylinderGroup, ex);
            }
        }

        /// <summary>
        /// Clears the deleted group's AccessesIndex slot in every access record of its system,
        /// saving only records where that slot was not already empty. On success it closes its own
        /// progress view. On failure it passes the exception to ThrowProgressException, which
        /// DeleteCylinderGroupsAccesses then catches.
        /// </summary>
        private void DeleteCylinderGroupsAccessesQueryProgress(CylinderGroup cylinderGroup)
        {
            IProgressViewActions viewProgress = ServiceLocator.Current.GetService<IProgressViewActions>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            try
            {
                ObservableCollection<Accesses> accessesBySystem = accessesService.GetAccessesBySystem(cylinderGroup.IDSystem);
                int count = accessesBySystem.Count;

                //Remove the accesses of the cylinder group
                for (int i = 0; i < count; i++)
                {
                    Accesses acc = accessesBySystem[i];

                    // Records whose slot is already empty are skipped, so only records that
                    // actually change are written.
                    if (acc.GetAccess(cylinderGroup.AccessesIndex).IsEmpty())
                    {
                        continue;
                    }

                    acc.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());

                    accessesService.UpdateAccesses(acc);
                }

                viewProgress.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.DeleteCylinderGroupAccesses);
            }
            catch (Exception ex)
            {
                viewProgress.ThrowProgressException(ViewProgressTasks.ViewProgressTaskIDs.DeleteCylinderGroupAccesses, ex);
            }
        }
        #endregion Progress

    }
}

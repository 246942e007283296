/*
 * Reorders groups of cylinders within a system's cylinder list and repairs list data, as part of
 * the partial CylinderActions class. A group has a header row at its Position and one row for each
 * member cylinder, so a group with CylinderQty N covers rows Position to Position+N. MoveGroupUp
 * and MoveGroupDown swap that block with the neighbouring group or single cylinder, and they
 * rewrite every affected position through the cylinder and group services inside one transaction
 * scope. RemakeCylinderListPositions and FixCylinderExternalIDs run their repair either directly
 * or behind a progress view, and any failure becomes a log entry plus an error dialog. The private
 * helpers map cylinder types to lockchart sides, build audit-trail job data and clear a cylinder's
 * entry from every access record.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Parameters;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.Actions.Base;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {       

        /// <summary>
        /// Moves the position of the given Cylinder Group one spot up in the cylinder list
        /// </summary>
        public void MoveGroupUp(CylinderListItemAdapter cylinderGroupAdapter, bool showAll)
        {
            // GenerateTransactionScope may return null, which the ?.Complete at the end allows
            // for. When it returns a scope, all the position updates below commit together only if
            // Complete is reached. An exception partway through therefore does not commit the
            // intermediate parked positions.
            using (var scope = DatabaseManager.GenerateTransactionScope())
            {
                LogManager.LogTechnical("CylinderActions.MoveGroupUp.");

                ICylindersService cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                ICylinderListService cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();

                // All cylinders of the system are loaded so the swap branch can pick out the
                // members of both groups by IDCylinderGroup. The full list gives the row positions
                // used to find the neighbour above.
                ObservableCollection<Cylinder> allCylindersInList = cylinderService.GetCylindersBySystem(cylinderGroupAdapter.IDSystem);
                List<CylinderListItemAdapter> entireCylinderList = cylinderListService.GetFullCylinderListBySystem(cylinderGroupAdapter.IDSystem);
                ObservableCollection<CylinderGroup> cylinderGroups = cylinderGroupService.GetCylinderGroupsBySystem(cylinderGroupAdapter.IDSystem);
                // The group is fetched again by ID, so its Position and CylinderQty come from the
                // service rather than from the adapter passed in.
                CylinderGroup cylinderGroup = cylinderGroupService.GetCylinderGroupByID(cylinderGroupAdapter.IDSystem, cylinderGroupAdapter.ID.ID);

                ObservableCollection<Cylinder> oldCylinders = cylinderService.GetCylindersByCylinderGroup(cylinderGroup);
                // Members are sorted by ascending position. In the single-cylinder branch, each
                // member then steps up into the row that the header or the previous member has
                // just left.
                List<Cylinder> cylinders = oldCylinders.OrderBy(x => x.Position).ToList();

                CylinderGroup replacingCylinderGroup = null;
                // Looks for a group whose last member sits directly above the target's header. For
                // example, a group at 5 with CylinderQty 2 ends at 7, which matches a target at 8.
                // Only the first match is used.
                foreach (CylinderListItemAdapter cla in entireCylinderList)
                {
                    if (cla.Type == CylinderListItemTypeType.G)
                    {
                        if (cla.Position + (cla as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup.CylinderQty == cylinderGroupAdapter.Position - 1)
                        {
                            replacingCylinderGroup = (cla as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                            break;
                        }
                    }
                }

                // When no group ends directly above, the row above is handled as a single cylinder
                // in the else branch.
                if (replacingCylinderGroup != null)
                {
                    LogManager.LogTechnical("CylinderActions.MoveGroupUp - Swapping CylinderGroups");
                    // The neighbour group and its members are parked 10000000 below their
                    // positions. This lets the target block move into their rows without two
                    // entries holding the same position between the separate updates.
                    replacingCylinderGroup.Position -= 10000000;
                    cylinderGroupService.UpdateCylinderGroup(replacingCylinderGroup);
                    foreach (Cylinder c in allCylindersInList)
                    {
                        if (c.IDCylinderGroup == replacingCylinderGroup.ID)
                        {
                            c.Position -= 10000000;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                    // The target block moves up by the neighbour's size plus its header. Worked
                    // example: neighbour at 5 with members 6 and 7, target at 8 with members 9, 10
                    // and 11. The target becomes 5 with members 6, 7 and 8.
                    cylinderGroup.Position -= replacingCylinderGroup.CylinderQty + 1;
                    cylinderGroupService.UpdateCylinderGroup(cylinderGroup);
                    foreach (Cylinder c in allCylindersInList)
                    {
                        if (c.IDCylinderGroup == cylinderGroup.ID)
                        {
                            c.Position -= replacingCylinderGroup.CylinderQty + 1;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                    // The parked neighbour is restored, then moved down by the target's size plus
                    // one. In the example above it goes from 5 to 9, with members 10 and 11,
                    // filling the rows below the target.
                    replacingCylinderGroup.Position += 10000000;
                    replacingCylinderGroup.Position += cylinderGroup.CylinderQty + 1;
                    cylinderGroupService.UpdateCylinderGroup(replacingCylinderGroup);
                    foreach (Cylinder c in allCylindersInList)
                    {
                        if (c.IDCylinderGroup == replacingCylinderGroup.ID)
                        {
                            c.Position += 10000000;
                            c.Position += cylinderGroup.CylinderQty + 1;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                }
                else
                {
                    LogManager.LogTechnical("CylinderActions.MoveGroupUp - Swapping Master Cylinder");
                    // The row directly above the header is cast to a single-cylinder item. Its
                    // underlying cylinder object is then changed and saved.
                    Cylinder masterCylinder = (entireCylinderList.Find(x => x.Position == cylinderGroupAdapter.Position - 1) as CylinderListItemCylinderAdapter).UnderlyingCylinder;
                    List<Cylinder> oldOrderedCylinders = oldCylinders.OrderByDescending(x => x.Position).ToList();

                    // The cylinder is parked far below first, so the header and members can take
                    // its row during the intermediate updates.
                    masterCylinder.Position -= 10000000;
                    cylinderService.UpdateCylinder(masterCylinder);
                    // The header and each member move up one. Worked example: a cylinder at 7 and
                    // a group at 8 with members 9 and 10. The group becomes 7 with members 8 and
                    // 9.
                    cylinderGroup.Position = cylinderGroup.Position - 1;
                    cylinderGroupService.UpdateCylinderGroup(cylinderGroup);
                    foreach (Cylinder c in cylinders)
                    {
                        if (c.IDCylinderGroup == cylinderGroup.ID)
                        {
                            c.Position = c.Position - 1;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                    // The cylinder takes the row after the last member, 7 + 2 + 1 = 10 in that
                    // example, which is the row the last member has just left.
                    masterCylinder.Position = cylinderGroup.Position + cylinderGroup.CylinderQty + 1;
                    cylinderService.UpdateCylinder(masterCylinder);

                    // When lost and broken cylinders are hidden, stepping past one would not
                    // visibly move the group, so the method calls itself for another step. The
                    // recursion stops when the passed cylinder is neither lost nor broken, when
                    // the group reaches position 1, or when the neighbour above is a group. Each
                    // recursive call reloads the data but reuses the same adapter.
                    if (!showAll)
                    {
                        if (cylinderGroup.Position > 1)
                        {
                            if (masterCylinder.Status == CylinderStatus.Lost || masterCylinder.Status == CylinderStatus.Broken)
                            {
                                MoveGroupUp(cylinderGroupAdapter, showAll);
                            }
                        }

                    }

                }

                LogManager.LogTechnical("/CylinderActions.MoveGroupUp.");

                // Commits every update made above, including those from recursive calls nested
                // inside this scope.
                scope?.Complete();
            }
        }

        /// <summary>
        /// Moves the position of the given Cylinder Group one spot down in the cylinder list
        /// </summary>
        public void MoveGroupDown(CylinderListItemAdapter cylinderGroupAdapter, bool showAll)
        {
            // Uses the same scope rule as MoveGroupUp: updates commit together only when Complete
            // is reached.
            using (var scope = DatabaseManager.GenerateTransactionScope())
            {
                LogManager.LogTechnical("CylinderActions.MoveGroupDown.");

                ICylindersService cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                ICylinderListService cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();

                ObservableCollection<Cylinder> allCylindersInList = cylinderService.GetCylindersBySystem(cylinderGroupAdapter.IDSystem);
                List<CylinderListItemAdapter> entireCylinderList = cylinderListService.GetFullCylinderListBySystem(cylinderGroupAdapter.IDSystem);
                ObservableCollection<CylinderGroup> cylinderGroups = cylinderGroupService.GetCylinderGroupsBySystem(cylinderGroupAdapter.IDSystem);
                // The group is loaded fresh by ID. The search below still reads CylinderQty from
                // the adapter's underlying group.
                CylinderGroup cylinderGroup = cylinderGroupService.GetCylinderGroupByID(cylinderGroupAdapter.IDSystem, cylinderGroupAdapter.ID.ID);

                ObservableCollection<Cylinder> oldCylinders = cylinderService.GetCylindersByCylinderGroup(cylinderGroup);
                // Members are sorted by descending position. In the single-cylinder branch, the
                // bottom member moves first into the row the cylinder below has left, and each
                // following member moves into the row just freed.
                List<Cylinder> cylinders = oldCylinders.OrderByDescending(x => x.Position).ToList();

                CylinderGroup replacingCylinderGroup = null;

                // Looks for a group whose header sits right after the target's last member. For
                // example, a target at 5 with CylinderQty 2 ends at 7, so a group at 8 matches.
                // Only the first match is used.
                foreach (CylinderListItemAdapter cla in entireCylinderList)
                {
                    if (cla.Type == CylinderListItemTypeType.G)
                    {
                        if (cylinderGroupAdapter.Position + (cylinderGroupAdapter as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup.CylinderQty + 1 == cla.Position)
                        {
                            replacingCylinderGroup = (cla as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                            break;
                        }
                    }
                }

                if (replacingCylinderGroup != null)
                {
                    LogManager.LogTechnical("CylinderActions.MoveGroupDown - Swapping CylinderGroups");
                    // The neighbour block is parked 10000000 below its rows so the target can move
                    // into them without two entries sharing a position between updates.
                    replacingCylinderGroup.Position -= 10000000;
                    cylinderGroupService.UpdateCylinderGroup(replacingCylinderGroup);
                    foreach (Cylinder c in allCylindersInList)
                    {
                        if (c.IDCylinderGroup == replacingCylinderGroup.ID)
                        {
                            c.Position -= 10000000;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                    // The target moves down by the neighbour's size plus one. Worked example:
                    // target at 5 with members 6 and 7, neighbour at 8 with members 9, 10 and 11.
                    // The target becomes 9 with members 10 and 11.
                    cylinderGroup.Position += replacingCylinderGroup.CylinderQty + 1;
                    cylinderGroupService.UpdateCylinderGroup(cylinderGroup);
                    foreach (Cylinder c in cylinders)
                    {
                        if (c.IDCylinderGroup == cylinderGroup.ID)
                        {
                            c.Position += replacingCylinderGroup.CylinderQty + 1;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                    // The neighbour returns from parking and moves up by the target's size plus
                    // one. In the example above, 8 becomes 5 with members 6 and 7.
                    replacingCylinderGroup.Position += 10000000;
                    replacingCylinderGroup.Position -= cylinderGroup.CylinderQty + 1;
                    cylinderGroupService.UpdateCylinderGroup(replacingCylinderGroup);
                    foreach (Cylinder c in allCylindersInList)
                    {
                        if (c.IDCylinderGroup == replacingCylinderGroup.ID)
                        {
                            c.Position += 10000000;
                            c.Position -= cylinderGroup.CylinderQty + 1;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                }
                else
                {
                    LogManager.LogTechnical("CylinderActions.MoveGroupDown - Swapping Master Cylinder");
                    Cylinder masterCylinder = null;
                    // The entry one row below the group's last member is taken to be a single
                    // cylinder. The group moves down by one past it.
                    masterCylinder = (entireCylinderList.Find(x => x.Position == cylinderGroupAdapter.Position + cylinderGroup.CylinderQty + 1) as CylinderListItemCylinderAdapter).UnderlyingCylinder;
                    // The cylinder is parked first so the last member can step into its row.
                    masterCylinder.Position -= 10000000;
                    cylinderService.UpdateCylinder(masterCylinder);
                    // The header and each member move down one. Worked example: group at 5 with
                    // members 6 and 7, cylinder at 8. The group becomes 6 with members 7 and 8.
                    cylinderGroup.Position = cylinderGroup.Position + 1;
                    cylinderGroupService.UpdateCylinderGroup(cylinderGroup);
                    foreach (Cylinder c in cylinders)
                    {
                        if (c.IDCylinderGroup == cylinderGroup.ID)
                        {
                            c.Position = c.Position + 1;
                            cylinderService.UpdateCylinder(c);
                        }
                    }
                    // The cylinder takes the header's old row, 6 - 1 = 5 in that example.
                    masterCylinder.Position = cylinderGroup.Position - 1;
                    cylinderService.UpdateCylinder(masterCylinder);

                    // if I am moving a broken or lost cylinder down, and i am not in the last possible spot, and i am suposed to hide lost/broken cylinders
                    if (!showAll)
                    {
                        // The upper bound is the number of rows in the list as loaded at the start
                        // of this step. Each recursive call reloads the list but reuses the same
                        // adapter.
                        if (cylinderGroup.Position < entireCylinderList.Count)
                        {
                            if (masterCylinder.Status == CylinderStatus.Lost || masterCylinder.Status == CylinderStatus.Broken)
                            {
                                MoveGroupDown(cylinderGroupAdapter, showAll);
                            }
                        }

                    }



                }

                LogManager.LogTechnical("/CylinderActions.MoveGroupDown.");

                // Commits all updates, including those made by recursive calls nested inside this
                // scope.
                scope?.Complete();
            }
        }

        /// <summary>
        /// Remakes all kind of positions in the cylinder list to eliminate empty spaces and to make sure the database is not corrupted
        /// </summary>        
        public void RemakeCylinderListPositions(bool auto = false, int idsystem = 0)
        {
            // The progress view service is resolved even when auto is set, although only the
            // non-auto path uses it.
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                // With auto set, positions are rebuilt directly on the calling thread of this
                // method, without a progress view and without the technical log markers.
                if (auto)
                {
                    RemakePositions();                    
                }
                else
                {
                    LogManager.LogTechnical($"CylinderActions.RemakeCylinderListPositions");
                    // Otherwise the rebuild runs as the action of a progress view under the
                    // RemakingCylinderPositions task ID. Any exception that escapes
                    // ShowProgressView reaches the handlers below.
                    progressViewActions.ShowProgressView(
                        ViewProgressTaskIDs.RemakingCylinderPositions,
                        LanguageManager[CLIQResources.Title],
                        false,
                        LanguageManager[CLIQResources.P_FixingCylinders],
                        () => { RemakePositions(); },
                        true);
                    LogManager.LogTechnical($"/CylinderActions.RemakeCylinderListPositions");
                }

            }
            catch (TargetInvocationException e)
            {
                // A TargetInvocationException is logged by its inner exception, so the log records
                // the underlying error rather than the wrapper. The user sees the same error text
                // either way.
                LogManager.LogException(e.InnerException);
                LogManager.LogTechnical($"/CylinderActions.RemakeCylinderListPositions");
                MessageDialogManager.ShowError(LanguageManager[CLIQResources.E_FixCylindersError]);
            }
            catch (Exception e1)
            {
                // Any other failure is logged as it is. The closing log marker is written here
                // even in auto mode, which writes no opening marker.
                LogManager.LogException(e1);
                LogManager.LogTechnical($"/CylinderActions.RemakeCylinderListPositions");
                MessageDialogManager.ShowError(LanguageManager[CLIQResources.E_FixCylindersError]);
            }

        }

        /// <summary>
        /// Removes any invalid external ID from the cylinder list and the Cylinders themselves to eliminate overlaps with other systems
        /// </summary>
        public void FixCylinderExternalIDs(bool auto = false)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                LogManager.LogTechnical($"CylinderActions.FixCylinderExternalIDs");
                // The same auto flag is forwarded to the worker in both branches. In the
                // progress-view branch it is therefore always false.
                if (auto)
                {
                    FixCylindersExternalID(auto);
                }
                else
                {
                    progressViewActions.ShowProgressView(
                        ViewProgressTaskIDs.FixingCylinderExternalIDs,
                        LanguageManager[CLIQResources.Title],
                        false,
                        LanguageManager[CLIQResources.P_FixingCylinderExternalIDs],
                        () => { FixCylindersExternalID(auto); },
                        true);
                }
                // The closing marker is logged after either branch succeeds. On failure, the
                // handlers below log it instead.
                LogManager.LogTechnical($"/CylinderActions.FixCylinderExternalIDs");

            }
            catch (TargetInvocationException e)
            {
                // A wrapped exception is unwrapped for the log, and the user gets the external-ID
                // error message.
                LogManager.LogException(e.InnerException);
                LogManager.LogTechnical($"/CylinderActions.FixCylinderExternalIDs");
                MessageDialogManager.ShowError(LanguageManager[CLIQResources.E_FixCylinderExternalIDsError]);
            }
            catch (Exception e1)
            {
                LogManager.LogException(e1);
                LogManager.LogTechnical($"/CylinderActions.FixCylinderExternalIDs");
                MessageDialogManager.ShowError(LanguageManager[CLIQResources.E_FixCylinderExternalIDsError]);
            }
        }

        private LockchartAccessSide GetLockchartAccessSide(Cylinder cylinder)
        {
            // EM, EE and E_ map to side A, ME and _E map to side B, and any other type gives None.
            switch (cylinder.Type)
            {
                case CylinderType.EM:
                case CylinderType.EE:
                case CylinderType.E_:
                    return LockchartAccessSide.A;
                case CylinderType.ME:
                case CylinderType._E:
                    return LockchartAccessSide.B;
                default:
                    return LockchartAccessSide.None;
            }
        }

        private JobExtraDataAuditTrailFilter GetAuditTrailFilter(AuditTrailOptionsParameter parameter)
        {
            // Checks run in order: Complete wins over SpecificLines, which wins over
            // SpecificDates. Only the first flag that is set chooses the constructor.
            if (parameter.Complete)
            {
                return new JobExtraDataAuditTrailFilter();
            }
            else if (parameter.SpecificLines)
            {
                return new JobExtraDataAuditTrailFilter(parameter.AuditEventNumber);
            }
            else if (parameter.SpecificDates)
            {
                return new JobExtraDataAuditTrailFilter(parameter.StartDate, parameter.EndDate);
            }

            // Returns null when none of the three flags is set, so callers must handle a missing
            // filter.
            return null;
        }

        private JobExtraDataSwitchAuditTrail GetSwitchWebAccessAuditTrail(bool status)
        {
            // Wraps the requested on or off status in the job data object.
            return new JobExtraDataSwitchAuditTrail(status);
        }

        /// <summary>
        /// Returns true when the access entries were cleared. It returns false after logging the
        /// error and showing an error dialog, so callers can react without handling exceptions
        /// themselves.
        /// </summary>
        private bool DeleteCylinder(Cylinder cylinder)
        {
            try
            {
                LogManager.LogTechnical($"CylinderActions.DeleteCylinder");
                // Any exception from here, including the one rethrown inside
                // DeleteCylinderProcess, is caught by the handlers below.
                DeleteCylinderProcess(cylinder);
                LogManager.LogTechnical($"/CylinderActions.DeleteCylinder");
                return true;
            }
            catch (TargetInvocationException e)
            {
                // A wrapped exception is logged by its inner exception before the failure result
                // is returned.
                LogManager.LogException(e.InnerException);
                LogManager.LogTechnical("/EquipmentActions.DeleteCylinder");
                MessageDialogManager.ShowError(LanguageManager[CLIQResources.E_DeleteCylinder]);
                return false;
            }
            catch (Exception e1)
            {
                LogManager.LogException(e1);
                LogManager.LogTechnical("/EquipmentActions.DeleteCylinder");
                MessageDialogManager.ShowError(LanguageManager[CLIQResources.E_DeleteCylinder]);
                return false;
            }
        }

        private void DeleteCylinderProcess(Cylinder c)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            try
            {
                // Every access record of the cylinder's system is loaded. The cylinder's entry in
                // each one is found by its AccessesIndex.
                ObservableCollection<Accesses> accesses = accessesService.GetAccessesBySystem(c.IDSystem);
                // The count is read once, which works because the loop never adds or removes
                // records.
                for (int i = 0, s = accesses.Count; i < s; i++)
                {
                    Accesses access = accesses[i];
                    // Only non-empty entries are set to the empty access type and saved, so
                    // records that already hold nothing at that index are not written again.
                    if (!access.GetAccess(c.AccessesIndex).IsEmpty())
                    {
                        access.SetAccess(c.AccessesIndex, AccessTypes.GetEmpty());
                        accessesService.UpdateAccesses(access);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and then rethrown, so DeleteCylinder reports the
                // failure. As a result the error appears in the log twice.
                LogManager.LogException(e);
                throw e;
            }

        }
    }
}

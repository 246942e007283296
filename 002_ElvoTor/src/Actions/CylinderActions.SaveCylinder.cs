/*
 * Moves a cylinder into or out of a cylinder group while shifting positions in one sequence that
 * cylinders and cylinder groups share. SaveCylinder loads every cylinder and group of the
 * cylinder's system and adjusts positions in memory. It takes the cylinder out of its old group
 * first, then inserts it after the new group's members. It writes each changed row with progress
 * reporting, then sets or clears the group entry in the access records of the current system.
 * GetDefaultCylinderPositionInPositionList is a separate helper that picks a slot for an ungrouped
 * cylinder by ID order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Either group may be null. Passing both moves the cylinder between groups. The old-group
        /// step runs first, so the insertion step finds the cylinder at the end of the sequence.
        /// </summary>
        private void SaveCylinder(Cylinder cylinder, CylinderGroup? newCylinderGroup, CylinderGroup? oldCylinderGroup, bool updatePositions)
        {
            try
            {
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                int oldPosition = cylinder.CloneEntity().Position;

                // All loads and writes below run inside the scope from DatabaseManager. The cache
                // resets run only after the scope has ended.
                using (DatabaseManager.GenerateTransactionScope())
                {
                    // These lists collect each changed entity at most once, matched by ID. An
                    // entity shifted by several steps is therefore written only once.
                    List<Cylinder> movedCylinders = new List<Cylinder>();
                    List<CylinderGroup> movedCylinderGroups = new List<CylinderGroup>();

                    // This list includes the cylinder being saved, so its count takes part in the
                    // end position computed below.
                    List<Cylinder> allCylinders = cylindersService.GetCylindersBySystem(cylinder.IDSystem).OrderBy(c => c.Position).ToList();
                    List<CylinderGroup> allCylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(cylinder.IDSystem).ToList();

                    // Leaving the old group: every other cylinder and every group above the
                    // cylinder's current position moves down one slot to close the gap it leaves.
                    if (oldCylinderGroup != null)
                    {
                        cylinder.IDCylinderGroup = 0;

                        for (int cCount = 0; cCount < allCylinders.Count; cCount++)
                        {
                            if (allCylinders[cCount].ID != cylinder.ID)
                            {
                                if (allCylinders[cCount].Position > cylinder.Position)
                                {
                                    allCylinders[cCount].Position--;
                                    if (!movedCylinders.Any(c => c.ID == allCylinders[cCount].ID)) movedCylinders.Add(allCylinders[cCount]);
                                }
                            }
                        }
                        for (int cgCount = 0; cgCount < allCylinderGroups.Count; cgCount++)
                        {
                            if (allCylinderGroups[cgCount].Position > cylinder.Position)
                            {
                                allCylinderGroups[cgCount].Position--;
                                if (!movedCylinderGroups.Any(c => c.ID == allCylinderGroups[cgCount].ID)) movedCylinderGroups.Add(allCylinderGroups[cgCount]);
                            }
                        }

                        // With the gap closed, the cylinder goes to the end of the shared
                        // sequence. For example, 5 cylinders (itself included) and 2 groups give
                        // position 7.
                        cylinder.Position = allCylinders.Count + allCylinderGroups.Count;
                        // The entry queued for writing is the instance from allCylinders with the
                        // same ID. Indexing [0] throws if the system's list lacks the cylinder,
                        // and the catch below reports that.
                        if (!movedCylinders.Any(c => c.ID == cylinder.ID)) movedCylinders.Add(allCylinders.Where(c => c.ID == cylinder.ID).ToList()[0]);

                        // The access cleanup further down tests this decremented quantity for zero
                        // to find a group that has just become empty.
                        oldCylinderGroup.CylinderQty--;
                        if (!movedCylinderGroups.Any(c => c.ID == oldCylinderGroup.ID)) movedCylinderGroups.Add(oldCylinderGroup);
                    }

                    // Joining: the cylinder's current slot is closed first, as above. After the
                    // old-group step it sits at the end, so nothing lies above it to shift.
                    if (newCylinderGroup != null)
                    {
                        cylinder.IDCylinderGroup = newCylinderGroup.ID;

                        for (int cCount = 0; cCount < allCylinders.Count; cCount++)
                        {
                            if (allCylinders[cCount].ID != cylinder.ID)
                            {
                                if (allCylinders[cCount].Position > cylinder.Position)
                                {
                                    allCylinders[cCount].Position--;
                                    if (!movedCylinders.Any(c => c.ID == allCylinders[cCount].ID)) movedCylinders.Add(allCylinders[cCount]);
                                }
                            }
                        }

                        for (int cgCount = 0; cgCount < allCylinderGroups.Count; cgCount++)
                        {
                            if (allCylinderGroups[cgCount].Position > cylinder.Position)
                            {
                                allCylinderGroups[cgCount].Position--;
                                if (!movedCylinderGroups.Any(c => c.ID == allCylinderGroups[cgCount].ID)) movedCylinderGroups.Add(allCylinderGroups[cgCount]);
                            }
                        }

                        // The new slot follows the group's last member. For example, a group at 3
                        // with 2 members at 4 and 5 gives 6.
                        cylinder.Position = newCylinderGroup.Position + newCylinderGroup.CylinderQty + 1;

                        // Opening the slot: the cylinder takes the new position, and every other
                        // cylinder at or above it moves up one.
                        for (int cCount = 0; cCount < allCylinders.Count; cCount++)
                        {
                            if (allCylinders[cCount].ID == cylinder.ID)
                            {
                                allCylinders[cCount].Position = cylinder.Position;
                                if (!movedCylinders.Any(c => c.ID == cylinder.ID)) movedCylinders.Add(allCylinders[cCount]);
                            }
                            else if (allCylinders[cCount].Position >= cylinder.Position)
                            {
                                allCylinders[cCount].Position++;
                                if (!movedCylinders.Any(c => c.ID == allCylinders[cCount].ID)) movedCylinders.Add(allCylinders[cCount]);
                            }
                        }
                        // Groups at or above the new slot shift too, so a group at 6 moves to 7.
                        for (int cgCount = 0; cgCount < allCylinderGroups.Count; cgCount++)
                        {
                            if (allCylinderGroups[cgCount].Position >= cylinder.Position)
                            {
                                allCylinderGroups[cgCount].Position++;
                                if (!movedCylinderGroups.Any(c => c.ID == allCylinderGroups[cgCount].ID)) movedCylinderGroups.Add(allCylinderGroups[cgCount]);
                            }
                        }

                        // The quantity is raised only after the position formula has used the
                        // count from before the cylinder joined.
                        newCylinderGroup.CylinderQty++;
                        if (!movedCylinderGroups.Any(c => c.ID == newCylinderGroup.ID)) movedCylinderGroups.Add(newCylinderGroup);
                    }

                    // Sorting by position, with ID breaking ties, makes the writes run in
                    // ascending position order in a fixed sequence.
                    movedCylinders.Sort((c1, c2) =>
                    {
                        if (c1.Position < c2.Position) return -1;
                        else
                        if (c1.Position > c2.Position) return 1;
                        else
                        if (c1.ID < c2.ID) return -1;
                        else
                        if (c1.ID > c2.ID) return 1;
                        else
                            return 0;
                    });

                    // Progress counts only cylinder rows. Group rows are written further down
                    // without progress updates.
                    int maxValue = movedCylinders.Count;
                    int progressValue = 0;
                    string text = LanguageManager[LanguageKeys.UpdatingPositions];
                    string displayText = string.Format(text, progressValue, maxValue);

                    ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.UpdateCylinderGroup, displayText, 0, maxValue, progressValue);

                    if (movedCylinders.Count > 0)
                    {
                        // This call runs once with the system and the lowest changed position,
                        // before any row update, so it works on the positions still stored. It is
                        // skipped when nothing moved.
                        cylindersService.MoveCylinderPositionsInDB(movedCylinders[0].IDSystem, movedCylinders[0].Position, 15000);
                    }
                    // Progress advances before each write, so the last write shows n of n.
                    for (int cCount = 0; cCount < movedCylinders.Count; cCount++)
                    {
                        progressValue++;
                        displayText = string.Format(text, progressValue, maxValue);
                        ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.UpdateCylinderGroup, displayText, 0, maxValue, progressValue);
                        cylindersService.UpdateCylinder(movedCylinders[cCount]);
                    }

                    movedCylinderGroups.Sort((c1, c2) =>
                    {
                        if (c1.Position < c2.Position) return -1;
                        else
                        if (c1.Position > c2.Position) return 1;
                        else
                        if (c1.ID < c2.ID) return -1;
                        else
                        if (c1.ID > c2.ID) return 1;
                        else
                            return 0;
                    });
                    // Group rows follow the same pattern, starting from the lowest changed group
                    // position.
                    if (movedCylinderGroups.Count > 0)
                    {
                        cylinderGroupsService.MoveCylinderGroupPositionsInDB(movedCylinderGroups[0].IDSystem, movedCylinderGroups[0].Position, 15000);
                    }
                    for (int cgCount = 0; cgCount < movedCylinderGroups.Count; cgCount++)
                    {
                        cylinderGroupsService.UpdateCylinderGroup(movedCylinderGroups[cgCount]);
                    }

                    IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                    if (newCylinderGroup != null)
                    {
                        if (newCylinderGroup.ID != 0) //dann gibt es die CylinderGroup schon in der Datenbank und alle Zugänge dieser Schließanlage müssen nun auf die CylinderGroup überprüft werden
                        {
                            // Accesses come from the system open in ProgramContext, not from
                            // cylinder.IDSystem.
                            ObservableCollection<Accesses> allAccesses = accessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                            int allAccessesCount = allAccesses.Count;

                            ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateCylinder, LanguageManager[LanguageKeys.UpdatingAccesses], "");

                            for (int accessesCount = 0; accessesCount < allAccessesCount; accessesCount++)
                            {
                                Accesses currentAccess = allAccesses[accessesCount];
                                bool hasAccessInGroup = false;

                                // Only the moved cylinder's own entry decides here. Accesses
                                // without such an entry keep whatever group entry they already
                                // had.
                                if (!currentAccess.GetAccess(cylinder.AccessesIndex).IsEmpty()) hasAccessInGroup = true;
                                if (hasAccessInGroup) //dann muss der Zugang einer CylinderGroup zugewiesen werden
                                {
                                    // An access that reaches the cylinder gets type X in the
                                    // group's column.
                                    currentAccess.SetAccess(newCylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.X));
                                    accessesService.UpdateAccesses(currentAccess);
                                }
                            }
                        }
                    }

                    if (oldCylinderGroup != null)
                    {
                        if (oldCylinderGroup.ID != 0) //dann gibt es die alte CylinderGroup schon in der Datenbank und alle Zugänge dieser Schließanlage müssen nun auf die alte CylinderGroup überprüft werden
                        {
                            ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateCylinder, LanguageManager[LanguageKeys.UpdatingAccesses], "");

                            ObservableCollection<Accesses> allAccesses = accessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                            int allAccessesCount = allAccesses.Count;

                            // The group's remaining members are loaded from the service. The inner
                            // loop stops at the first member with a non-empty entry.
                            ObservableCollection<Cylinder> allCylindersInGroup = cylindersService.GetCylindersByCylinderGroup(oldCylinderGroup);
                            int allCylindersInGroupCount = allCylindersInGroup.Count;

                            for (int accessesCount = 0; accessesCount < allAccessesCount; accessesCount++)
                            {
                                Accesses currentAccess = allAccesses[accessesCount];
                                bool hasAccessInGroup = false;
                                for (int cCount = 0; cCount < allCylindersInGroupCount; cCount++)
                                {
                                    Cylinder currentCylinder = allCylindersInGroup[cCount];
                                    if (!currentAccess.GetAccess(currentCylinder.AccessesIndex).IsEmpty()) hasAccessInGroup = true;
                                    if (hasAccessInGroup) break;
                                }
                                if (hasAccessInGroup) //dann muss der Zugang einer CylinderGroup zugewiesen werden
                                {
                                    currentAccess.SetAccess(oldCylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.X));
                                    accessesService.UpdateAccesses(currentAccess);
                                }
                                else
                                {
                                    // If members remain but none of them has an entry in this
                                    // access, the group entry is left unchanged.
                                    if (oldCylinderGroup.CylinderQty == 0) //dann wurde die letzte Zylinder aus der Gruppe entfernt, da es keine Schließber in der Gruppe mehr gibt, wird der Zugang bei der Gruppe enztfernt
                                    {
                                        currentAccess.SetAccess(oldCylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.GetEmpty());
                                        accessesService.UpdateAccesses(currentAccess);
                                    }
                                }
                            }
                        }
                    }

                }

                // The list service and the cylinders service are both reset for the cylinder's
                // system once the transaction scope has closed.
                ServiceLocator.Current.GetService<ICylinderListService>().Reset(cylinder.IDSystem, false);
                cylindersService.Reset(cylinder.IDSystem, false);

                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateCylinder);
            }
            catch (Exception e)
            {
                // Any failure, including the [0] lookup above, is passed to the progress view. In
                // that case the resets and the closing of the progress view are skipped.
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.UpdateCylinder, e);
            }
        }

        /// <summary>
        /// Returns a slot for a cylinder among the ungrouped cylinders, chosen by ID order.
        /// </summary>
        private int GetDefaultCylinderPositionInPositionList(Cylinder cylinder)
        {
            ObservableCollection<Cylinder> allCylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(cylinder.IDSystem);
            int cylinderCount = allCylinders.Count;
            int position = 0;
            // Cylinders are visited in the order the service returns them. Nothing is sorted here,
            // so the result depends on that order.
            for (int cylinderIndex = 0; cylinderIndex < cylinderCount; cylinderIndex++)
            {
                Cylinder currentCylinder = allCylinders[cylinderIndex];
                // Cylinders that belong to a group are skipped and not counted.
                if (currentCylinder.IDCylinderGroup == 0)
                {
                    position++;
                    // The first ungrouped cylinder with a greater ID yields its stored Position.
                    // For example, with ungrouped IDs 2, 5 and 9 and a given ID of 6, the result
                    // is the Position of cylinder 9.
                    if (currentCylinder.ID > cylinder.ID)
                    {
                        return currentCylinder.Position;
                    }
                }
            }
            // If no ungrouped cylinder has a greater ID, the result is the number of ungrouped
            // cylinders. With IDs 2, 5 and 9 and a given ID of 10 that is 3, and an empty list
            // gives 0.
            return position;
        }
    }
}

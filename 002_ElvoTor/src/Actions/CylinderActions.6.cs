using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.CylinderGroups;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Messages;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using static ElvoTor.Business.CEM.CEMException;
using ElvoTor.Types.Cylinders;
using System.Net.NetworkInformation;
using System.Transactions;


namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        private void CreateMultipleCylinders(int numCylinders, CylinderType cylinderType, string name, int startIndex, int increment, CylinderGroup rootCylinderGroup)
        {
            IProgressViewActions progressActions = (IProgressViewActions)ServiceLocator.Current.GetService(typeof(IProgressViewActions));
            ICylindersService cylindersService = (ICylindersService)ServiceLocator.Current.GetService(typeof(ICylindersService));
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            IEventActions eventActions = (IEventActions)ServiceLocator.Current.GetService(typeof(IEventActions));
            LogManager.LogTechnical(GetType().Name + "." + MethodInfo.GetCurrentMethod().Name + ": IN - numCylinders: " + numCylinders);

            MultipleCylinderCreatedMessage msg = new MultipleCylinderCreatedMessage();

            // Starting position for new cylinders, placed 10000 past the ungrouped count so it
            // cannot collide with a real position while they are created. With 25 ungrouped
            // cylinders the first one gets 10025, the next 10026, and so on.
            int temporalPosition = ServiceLocator.Current.GetService<ICylindersService>().GetUngroupedCylinders(ProgramContext.Current.System.CurrentSystem.ID).Count + 10000;

            try
            {
                ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
                // All database work below shares one transaction scope. Complete is never called
                // on it, so leaving the using block does not commit the scope's work.
                using (DatabaseManager.GenerateAsyncTransactionScope())
                {
                    LogManager.LogTechnical(GetType().Name + "." + MethodInfo.GetCurrentMethod().Name + ": STEP 1");
                    progressActions.SetProgressViewBarMode(ViewProgressTaskIDs.CreateMultipleCylinders, true, false);
                    progressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CreateMultipleCylinders, 0, numCylinders, 0);
                    string progressPattern = LanguageManager[LanguageTextKeys.Common_ProgressPattern_Cylinders];
                    int actualIndex = startIndex;
                    // Trim throws if name is null, so callers must pass a non-null string. A blank
                    // name means cylinders are created without a Name.
                    bool needsName = !string.IsNullOrEmpty(name.Trim());
                    List<Cylinder> modifiedCylinders = new List<Cylinder>();
                    if (rootCylinderGroup != null)
                    {
                        if (rootCylinderGroup.ID != 0)
                        {
                            // Move cylinder positions down after the end of the cylinder group
                            cylindersService.MoveCylinderPositionsInDB(ProgramContext.Current.System.CurrentSystem.ID, rootCylinderGroup.Position + rootCylinderGroup.CylinderQty + 1, numCylinders);
                            cylindersService.MoveCylinderPositionsInMemory(ProgramContext.Current.System.CurrentSystem.ID, rootCylinderGroup.Position + rootCylinderGroup.CylinderQty + 1, numCylinders);
                        }
                    }
                    for (int i = 0; i < numCylinders; ++i)
                    {
                        // On cancel, cylinders created so far are taken out of memory and the list
                        // is cleared before CancelIfNeeded runs. This keeps the catch block from
                        // removing them a second time.
                        if (progressActions.IsCancelRequested(ViewProgressTaskIDs.CreateMultipleCylinders))
                        {
                            DeleteCylindersFromMemory(msg.Cylinders);
                            msg.Cylinders.Clear();
                        }
                        progressActions.CancelIfNeeded(ViewProgressTaskIDs.CreateMultipleCylinders);
                        string progressText = string.Format(progressPattern, i + 1, numCylinders);
                        progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateMultipleCylinders, progressText, 0, numCylinders, (i + 1));
                        LogManager.LogTechnical(GetType().Name + "." + MethodInfo.GetCurrentMethod().Name + ": STEP 2.1 - i: " + (i + 1).ToString() + " - numCylinders: " + numCylinders);
                        Cylinder cylinder = new Cylinder();
                        // Common Properties
                        cylinder.CreationMode = CylinderCreationMode.Manually;
                        cylinder.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                        // IDs and access indexes come from the system counters in memory.
                        // UpdateSystemCounters after the loop saves the advanced values, so it has
                        // to run once every cylinder is created.
                        cylinder.ID = systemCountersService.GetNextIDCylinder(cylinder.IDSystem);
                        cylinder.Type = cylinderType;
                        cylinder.Status = CylinderStatus.InStock;
                        cylinder.AccessesIndex = systemCountersService.GetNextCylinderAccessesIndex(cylinder.IDSystem);
                        cylinder.Position = temporalPosition;   // If it is created inside a cylinder group then we need to change position before letting others see it
                        if (needsName)
                        {
                            // The running number starts at startIndex and grows by increment for
                            // each cylinder. With prefix "Door", start 1 and increment 2, names
                            // are "Door 1", "Door 3", "Door 5".
                            cylinder.Name = name + " " + actualIndex;
                        }
                        actualIndex = actualIndex + increment;

                        temporalPosition++;

                        // Creation
                        LogManager.LogTechnical(GetType().Name + "." + MethodInfo.GetCurrentMethod().Name + ": Creating Cylinders");
                        cylindersService.CreateCylinder(cylinder);
                        msg.Cylinders.Add(cylinder);
                        bool addedToCylinderGroup = false;
                        if (rootCylinderGroup != null)
                        {
                            if (rootCylinderGroup.ID != 0)
                            {
                                // Only in this case, change the position again
                                cylinder.Position = rootCylinderGroup.Position + rootCylinderGroup.CylinderQty + 1;
                                cylinder.IDCylinderGroup = rootCylinderGroup.ID;    // Notify this will be added to the cylinder group where it is being created
                                modifiedCylinders.Add(cylinder);
                                rootCylinderGroup.CylinderQty = rootCylinderGroup.CylinderQty + 1;
                                addedToCylinderGroup = true;
                            }
                        }
                        if (!addedToCylinderGroup)
                        {
                            // This is the real position in the root cylinder group
                            cylinder.Position = cylindersService.GetCylindersBySystem(cylinder.IDSystem).Count + cylinderGroupsService.CountCylinderGroups(cylinder.IDSystem);
                            AddCylinderToRootGroup(cylinder, true, false);
                        }
                        eventActions.GenerateCylinderImportCreationEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey);
                        LogManager.LogBusiness(new LogBusinessCreateManuallyCylinderMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, AccessObjectKeys.Cylinders, LogBusinessEntityType.Cylinder, new ElvoTor.Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, cylinder.Name, cylinder.Marking)));
                    }
                    if (rootCylinderGroup != null)
                    {
                        if (rootCylinderGroup.ID != 0)
                        {
                            // Saves the CylinderQty that was raised once per cylinder inside the
                            // loop.
                            cylinderGroupsService.UpdateCylinderGroup(rootCylinderGroup);
                        }
                    }
                    foreach (Cylinder cyl in modifiedCylinders)
                    {
                        cylindersService.UpdateCylinder(cyl);
                        // Each grouped cylinder takes a slot, so cylinder groups at or after its
                        // position move down by one, both in the database and in memory.
                        cylinderGroupsService.MoveCylinderGroupPositionsInDB(cyl.IDSystem, cyl.Position, 1);
                        cylinderGroupsService.MoveCylinderGroupPositionsInMemory(cyl.IDSystem, cyl.Position, 1);
                        // Moves the cylinder from parent 0, the top level, to its target group,
                        // matching the IDCylinderGroup set during the loop.
                        cylindersService.ChangeParentCylinderGroup(cyl.IDSystem, cyl, 0, cyl.IDCylinderGroup);
                    }
                    LogManager.LogTechnical(GetType().Name + "." + MethodInfo.GetCurrentMethod().Name + ": STEP 3");
                    systemCountersService.UpdateSystemCounters();
                    foreach (Cylinder cyl in modifiedCylinders)
                    {
                        // Notifications for the moved cylinders go out only after all database
                        // updates and the counter save have run.
                        ParameterManager.AddParameter(new CylinderChangedFromCylinderGroupParameter(0, cyl.IDCylinderGroup));
                        MessageManager.Process(new CylinderUpdatedMessage(cyl));
                    }
                    // One message carries the whole batch, and it is sent only once every cylinder
                    // has been created.
                    MessageManager.Send(msg);
                    progressActions.CloseViewProgress(ViewProgressTaskIDs.CreateMultipleCylinders);
                }
            }
            catch (Exception e)
            {
                // On failure, only the in-memory copies are removed. Database changes are left to
                // the transaction scope, and the progress view reports the exception.
                DeleteCylindersFromMemory(msg.Cylinders);
                progressActions.ThrowProgressException(ViewProgressTaskIDs.CreateMultipleCylinders, e);
            }

        }

        private void DeleteCylindersFromMemory(List<Cylinder> cylinders)
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            // The count is read once because the list is not changed while this method runs.
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                cylindersService.RemoveCylinderFromMemory(cylinders[i]);
            }
        }
    }
}

/*
 * Removes the given cylinders from memory one at a time through the cylinders service, in list
 * order. Nothing is returned. An exception from the service stops the loop, so the cylinders after
 * the failing one stay in memory.
 */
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
using ElvoTor.Types.Cylinders;
using System.Net.NetworkInformation;
using System.Transactions;


namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        private void DeleteCylindersFromMemory(List<Cylinder> cylinders)
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            // The count is read once because the list is not changed while this method runs.
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                // A null list fails at the Count read above. An empty list makes no service call.
                cylindersService.RemoveCylinderFromMemory(cylinders[i]);
            }
        }
    }
}

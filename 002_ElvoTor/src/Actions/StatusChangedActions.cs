/*
 * Stores the notes of a status change on the mechanical key or C-Key it concerns, with one
 * overload per kind of item; AppController registers it as IStatusChangedActions.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Records status changes: C-Keys and mechanical keys keep the notes themselves; the callers
    /// write the status change event.
    /// </summary>
    public class StatusChangedActions : ActionsBase, IStatusChangedActions
    {
        public StatusChangedActions()
        {
        }

        public void AddStatusChange(Cylinder cylinder, DateTime statusChangeDateTime, CylinderStatus status, string notes)
        {
        }

        public void AddStatusChange(ElectronicKey electronicKey, DateTime statusChangeDateTime, KeyStatus status, string notes)
        {
        }

        public void AddStatusChange(MechanicalKey mechanicalKey, DateTime statusChangeDateTime, KeyStatus status, string notes)
        {
            // The notes overwrite earlier notes on the key object passed in; nothing is saved
            // here.
            mechanicalKey.StatusChangedNotes = notes;
        }

        public void AddStatusChange(CKey cKey, DateTime statusChangeDateTime, CKeyStatus status, string notes)
        {
            // Same as for mechanical keys: only the notes are written on the object.
            cKey.StatusChangedNotes = notes;
        }
    }
}

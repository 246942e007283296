using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Records status changes: cylinders and keys get a status change event with the notes, made
    /// by the C-Key authenticated; C-Keys and mechanical keys also keep the notes themselves.
    /// </summary>
    public class StatusChangedActions : ActionsBase, IStatusChangedActions
    {
        public StatusChangedActions()
        {
        }

        public void AddStatusChange(Cylinder cylinder, DateTime statusChangeDateTime, CylinderStatus status, string notes)
        {
            AddStatusChangeEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID, statusChangeDateTime, (byte)status, 0, notes);
        }

        public void AddStatusChange(ElectronicKey electronicKey, DateTime statusChangeDateTime, KeyStatus status, string notes)
        {
            AddStatusChangeEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID, statusChangeDateTime, (byte)status, electronicKey.IDKeyHolder, notes);
        }

        public void AddStatusChange(MechanicalKey mechanicalKey, DateTime statusChangeDateTime, KeyStatus status, string notes)
        {
            mechanicalKey.StatusChangedNotes = notes;

            AddStatusChangeEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID, statusChangeDateTime, (byte)status, mechanicalKey.IDKeyHolder, notes);
        }

        public void AddStatusChange(CKey cKey, DateTime statusChangeDateTime, CKeyStatus status, string notes)
        {
            cKey.StatusChangedNotes = notes;
        }

        private void AddStatusChangeEvent(int idSystem, EventElementType elementType, int idElement, DateTime statusChangeDateTime, byte status, int idKeyHolder, string notes)
        {
            CKey authenticatedCKey = ProgramContext.Current.Authentication.AuthenticatedCKey;

            ServiceLocator.Current.GetService<IEventActions>().GenerateStatusChangeEvent(idSystem, elementType, idElement, statusChangeDateTime, authenticatedCKey == null ? 0 : authenticatedCKey.ID, status, idKeyHolder, notes);
        }
    }
}

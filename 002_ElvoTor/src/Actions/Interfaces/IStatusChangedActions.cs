namespace ElvoTor.Actions.Interfaces
{
    using System;
    using ElvoTor.DataModel;
    using ElvoTor.Types.CKeys;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.Types.Keys;

    /// <summary>
    /// Definition of the status changed actions: each records, in the status history of an
    /// element, the status it is given.
    /// </summary>
    public interface IStatusChangedActions
    {
        void AddStatusChange(Cylinder cylinder, DateTime statusChangeDateTime, CylinderStatus status, string notes);

        void AddStatusChange(ElectronicKey electronicKey, DateTime statusChangeDateTime, KeyStatus status, string notes);

        void AddStatusChange(MechanicalKey mechanicalKey, DateTime statusChangeDateTime, KeyStatus status, string notes);

        void AddStatusChange(CKey cKey, DateTime statusChangeDateTime, CKeyStatus status, string notes);
    }
}

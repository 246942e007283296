/*
 * Declares recording and removing event entries for cylinders and keys: import-creation,
 * status-change and access-change events. Every Generate method takes the moment of the change,
 * and most take the acting CKey object. Delete methods take the element whose events they remove.
 */
namespace ElvoTor.Actions.Interfaces
{
    using System;
    using ElvoTor.DataModel;
    using ElvoTor.Types.Events;
    using ElvoTor.Types.Lockchart;

    /// <summary>
    /// Definition of the Event actions.
    /// </summary>
    public interface IEventActions
    {
        void GenerateMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey, DateTime importCreationDateTime, CKey cKey);

        void GenerateCylinderImportCreationEvent(Cylinder cylinder, DateTime importCreationDateTime, CKey cKey);

        void DeleteCylinderImportCreationEvent(Cylinder cylinder);

        void DeleteMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey);

        void GenerateCylinderStatusChangeEvent(Cylinder cylinder, DateTime statusChangeDateTime, CKey cKey, string comments);

        void GenerateElectronicKeyStatusChangeEvent(ElectronicKey electronicKey, DateTime statusChangeDateTime, CKey cKey, string comments);

        void GenerateMechanicalKeyStatusChangeEvent(MechanicalKey mechanicalKey, DateTime statusChangeDateTime, CKey cKey, string comments);

        void DeleteCylinderStatusChanges(Cylinder cylinder);

        void DeleteMechanicalKeyStatusChanges(MechanicalKey mechanicalKey);

        /// <summary>
        /// The changed element is given by its type and ID, with the kind of change passed
        /// separately.
        /// </summary>
        void GenerateCylinderAccessChangeEvent(Cylinder cylinder, LockchartAccessSide cylinderSide, DateTime statusChangeDateTime, CKey cKey, EventAccessChangedElementType elementTypeChanged, int idElementChanged, EventAccessChangeType changeType);

        /// <summary>
        /// Here the change is named by a cylinder ID and side rather than by an element type.
        /// </summary>
        void GenerateDynamicKeyAccessChangeEvent(ElectronicKey dynamicKey, DateTime statusChangeDateTime, CKey cKey, int idCylinderChanged, LockchartAccessSide cylinderSide, EventAccessChangeType changeType);

        void DeleteCylinderAccessChanges(Cylinder cylinder);

        /// <summary>
        /// This is the only delete method keyed by a key line rather than by a cylinder or key.
        /// </summary>
        void DeleteChangesInCylindersByKeyLines(KeyLine keyLine);

        /// <summary>
        /// Takes IDs and a raw status byte rather than model objects, so it is not bound to one
        /// element class.
        /// </summary>
        void GenerateStatusChangeEvent(int idSystem, EventElementType elementType, int idElement, DateTime statusChangeDateTime, int idCKey, byte status, int idKeyHolder, string comments);
    }
}

/*
 * Stores and reads the audit trail items taken from cylinders. They can be read and deleted either
 * for one cylinder, given by system and cylinder ID, or for a whole system.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Audit trail read from the cylinders.
    /// </summary>
    public interface IAuditTrailCylindersTransceiver
    {
        CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item);
        ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(int idSystem, int idCylinder);
        ObservableCollection<CylinderAuditTrailItem> GetAuditTrailBySystem(int idSystem);
        void DeleteCylinderAuditTrail(int idSystem, int idCylinder);
        void DeleteAuditTrailBySystem(int idSystem);
    }
}

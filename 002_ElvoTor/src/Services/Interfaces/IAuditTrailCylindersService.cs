/*
 * Declares the cylinder audit trail service: items are listed and deleted per Cylinder, created
 * one at a time with the created item returned, and reset per system id. CreateDemoAuditTrailItem
 * has the same signature as CreateAuditTrailItem, and DataLoaded is a settable flag.
 */
namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.AuditTrailList;
    using ElvoTor.Services.Base;

    /// <summary>
    /// IAuditTrailCylindersService
    /// </summary>
    public interface IAuditTrailCylindersService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(Cylinder cylinder);

        CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item);

        void DeleteCylinderAuditTrail(Cylinder cylinder);
        void Reset(int idSystem);
        CylinderAuditTrailItem CreateDemoAuditTrailItem(CylinderAuditTrailItem item);
    }
}

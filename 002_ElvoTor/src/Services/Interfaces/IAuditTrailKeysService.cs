/*
 * Mirrors the cylinder audit trail service for electronic keys: KeyAuditTrailItem entries are
 * listed and deleted per ElectronicKey, created singly or as demo items through methods with the
 * same signature, and reset per system id.
 */
namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.AuditTrailList;
    using ElvoTor.Services.Base;

    /// <summary>
    /// IAuditTrailKeysService
    /// </summary>
    public interface IAuditTrailKeysService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(ElectronicKey electronicKey);

        KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item);

        void DeleteKeyAuditTrail(ElectronicKey electronicKey);
        void Reset(int idSystem);
        KeyAuditTrailItem CreateDemoAuditTrailItem(KeyAuditTrailItem item);
    }
}

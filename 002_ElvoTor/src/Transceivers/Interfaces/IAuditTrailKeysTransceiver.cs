/*
 * Stores and reads the audit trail items taken from electronic keys. They can be read and deleted
 * either for one key, given by system and electronic key ID, or for a whole system.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Audit trail read from the electronic keys.
    /// </summary>
    public interface IAuditTrailKeysTransceiver
    {
        KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item);
        ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(int idSystem, int idElectronicKey);
        ObservableCollection<KeyAuditTrailItem> GetAuditTrailBySystem(int idSystem);
        void DeleteKeyAuditTrail(int idSystem, int idElectronicKey);
        void DeleteAuditTrailBySystem(int idSystem);
    }
}

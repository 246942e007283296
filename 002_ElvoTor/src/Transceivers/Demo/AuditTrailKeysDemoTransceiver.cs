/*
 * Keeps key audit trail entries in memory for demo use. CreateAuditTrailItem appends items and
 * hands out IDs, and GetAuditTrailByKey reads them back, filtered by electronic key. All state is
 * the list and counter of this instance.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    public class AuditTrailKeysDemoTransceiver : AuditTrailKeysTransceiver, IAuditTrailKeysTransceiver
    {
        private List<KeyAuditTrailItem> auditTrailList = new List<KeyAuditTrailItem>();
        /// <summary>
        /// Next ID to hand out. It starts at 1 and is kept above every ID stored so far.
        /// </summary>
        private int nextFreeId = 1;

        public AuditTrailKeysDemoTransceiver()
        { }

        public KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item)
        {
            // An ID of 0 means unassigned, so the item takes the next free ID. Example: with
            // nextFreeId at 3, a new item gets 3 and the counter becomes 4. An item that arrives
            // with ID 10 keeps it and moves the counter to 11, so later IDs stay above it.
            if (item.ID == 0)
            {
                item.ID = nextFreeId;
                nextFreeId++;
            }
            else
            {
                nextFreeId = System.Math.Max(nextFreeId, item.ID + 1);
            }

            auditTrailList.Add(item);

            return item;
        }

        /// <summary>
        /// Matches on IDElectronicKey and returns a new collection in insertion order, holding the
        /// stored items themselves. If nothing matches, the collection is empty.
        /// </summary>
        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(int idSystem, int idElectronicKey)
        {
            var result = new ObservableCollection<KeyAuditTrailItem>();

            var count = auditTrailList.Count;

            for (var i = 0; i < count; i++)
            {
                if (auditTrailList[i].IDElectronicKey == idElectronicKey)
                {
                    result.Add(auditTrailList[i]);
                }
            }

            return result;
        }
    }
}

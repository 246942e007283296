/*
 * Keeps cylinder audit trail items in memory for demo mode in place of the database.
 * CreateAuditTrailItem appends items and hands out IDs from a counter. GetAuditTrailByCylinder
 * lists the stored items of one cylinder in the order they were added.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the CylinderAuditTrailItem class in demo mode.
    /// </summary>
    public class AuditTrailCylindersDemoTransceiver : AuditTrailCylindersTransceiver, IAuditTrailCylindersTransceiver
    {
        private List<CylinderAuditTrailItem> mAuditTrailItems = new List<CylinderAuditTrailItem>();
        /// <summary>
        /// Next ID to hand out; it only grows. Example: at 1, an item with ID 0 gets 1 and the
        /// counter goes to 2. An item with ID 10 keeps that ID and the counter becomes 11, so later
        /// generated IDs stay above it.
        /// </summary>
        private int mIdCounter = 1;

        public AuditTrailCylindersDemoTransceiver() : base()
        {

        }

        public CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item)
        {
            if (item.ID == 0)
            {
                item.ID = mIdCounter;
                mIdCounter++;
            }
            else
            {
                mIdCounter = Math.Max(mIdCounter, item.ID + 1);
            }

            mAuditTrailItems.Add(item);

            return item;
        }

        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(int idSystem, int idCylinder)
        {
            ObservableCollection<CylinderAuditTrailItem> result = new ObservableCollection<CylinderAuditTrailItem>();

            int mAuditTrailItemsCount = mAuditTrailItems.Count;

            for (int i = 0; i < mAuditTrailItemsCount; i++)
            {
                // Matched on the cylinder ID. The result is a new collection, so adding to it
                // leaves the stored list unchanged.
                if (mAuditTrailItems[i].IDCylinder == idCylinder)
                {
                    result.Add(mAuditTrailItems[i]);
                }
            }

            return result;
        }
    }

    // @endcond

}

/*
 * Moves key audit-trail entries between KeyAuditTrailItem objects and a backup form whose
 * timestamp is text in the fixed invariant-culture layout dd.MM.yyyy HH:mm:ss. The list class
 * reads every entry of a system from AuditTrailKeysTransceiver. On restore it hands each stored
 * entry, in list order, either to the entry's SaveData, which writes through the transceiver, or
 * to its SaveDemoData, which writes through AuditTrailKeysService instead. Both restore paths
 * replace the stored IDSystem with the idSystem argument and keep the stored entry ID.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionAuditTrailKey : MBDataPart
    {
        #region Constructors

        public MBSectionAuditTrailKey()
        {
            IDSystem = 0;
            ID = 0;
            IDCylinder = 0;
            IDCKey = 0;
            IDElectronicKey = 0;
            DateTime = "";
            Command = 0;
            CommandResult = 0;
        }

        #endregion Constructors

        #region Public Properties

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDCylinder { get; set; }

        public int IDCKey { get; set; }

        public int IDElectronicKey { get; set; }

        public string DateTime { get; set; }

        public byte Command { get; set; }

        public byte CommandResult { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void GetData(MBContext context, ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem auditTrailItem)
        {
            IDSystem = auditTrailItem.IDSystem;
            ID = auditTrailItem.ID;
            IDCylinder = auditTrailItem.IDCylinder;
            IDElectronicKey = auditTrailItem.IDElectronicKey;
            IDCKey = auditTrailItem.IDCKey;
            // The layout has no fraction of a second, so a time such as 10:15:30.750 is stored as
            // 10:15:30 and restored without its 750 milliseconds; the DateTime kind is not stored
            // either.
            DateTime = auditTrailItem.DateTime.ToString(@"dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            Command = auditTrailItem.Command;
            CommandResult = auditTrailItem.CommandResult;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            // A fresh item is built on each call, so the section object itself is never handed to
            // the transceiver.
            var item = new ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem();
            item.IDSystem = idSystem;
            item.ID = ID;
            item.IDCylinder = IDCylinder;
            item.IDElectronicKey = IDElectronicKey;
            item.IDCKey = IDCKey;
            // ParseExact needs the exact layout that GetData writes. Any other text throws
            // FormatException, and the exception leaves the loop in the list's SaveData before the
            // remaining entries are restored.
            item.DateTime = System.DateTime.ParseExact(DateTime, @"dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            item.Command = Command;
            item.CommandResult = CommandResult;

            AuditTrailKeysTransceiver.CreateAuditTrailItem(item);
        }

        /// <summary>
        /// Builds the same item as SaveData; only the target the item is written to differs.
        /// </summary>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var item = new ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem();
            item.IDSystem = idSystem;
            item.ID = ID;
            item.IDCylinder = IDCylinder;
            item.IDElectronicKey = IDElectronicKey;
            item.IDCKey = IDCKey;
            item.DateTime = System.DateTime.ParseExact(DateTime, @"dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            item.Command = Command;
            item.CommandResult = CommandResult;

            AuditTrailKeysService.CreateDemoAuditTrailItem(item);
        }

        #endregion Public Methods
    }

    [XmlRoot("AuditTrailKeys")]
    public class MBSectionAuditTrailKeys : MBDataPart
    {
        #region Constructors

        public MBSectionAuditTrailKeys()
        {
            AuditTrailKeys = new List<MBSectionAuditTrailKey>();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The element name is part of the file format: existing files carry AudiTrailKey elements,
        /// and renaming it would leave those entries unread.
        /// </summary>
        [XmlElement("AudiTrailKey")]
        public List<MBSectionAuditTrailKey> AuditTrailKeys { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void GetData(MBContext context, int idSystem)
        {
            // Entries are appended to this instance's list, so calling GetData twice adds each
            // entry a second time.
            ObservableCollection<ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem> systemsAuditTrailKeys = AuditTrailKeysTransceiver.GetAuditTrailBySystem(idSystem);
            var auditTrailKeyCount = systemsAuditTrailKeys.Count;
            for (int auditTrailKeyIndex = 0; auditTrailKeyIndex < auditTrailKeyCount; auditTrailKeyIndex++)
            {
                var auditTrailKey = systemsAuditTrailKeys[auditTrailKeyIndex];
                var mbAuditTrailKey = new MBSectionAuditTrailKey();
                mbAuditTrailKey.GetData(context, auditTrailKey);
                AuditTrailKeys.Add(mbAuditTrailKey);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var auditTrailKeyCount = AuditTrailKeys.Count;
            for (int auditTrailKeyIndex = 0; auditTrailKeyIndex < auditTrailKeyCount; auditTrailKeyIndex++)
            {
                var mbAuditTrailKey = AuditTrailKeys[auditTrailKeyIndex];
                mbAuditTrailKey.SaveData(context, idSystem);
            }
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The flag is set before any entry is passed on, and it is set even when the list is
            // empty.
            AuditTrailKeysService.DataLoaded = true;

            var auditTrailKeyCount = AuditTrailKeys.Count;
            for (int auditTrailKeyIndex = 0; auditTrailKeyIndex < auditTrailKeyCount; auditTrailKeyIndex++)
            {
                var mbAuditTrailKey = AuditTrailKeys[auditTrailKeyIndex];
                mbAuditTrailKey.SaveDemoData(context, idSystem);
            }
        }

        #endregion Public Methods
    }
}

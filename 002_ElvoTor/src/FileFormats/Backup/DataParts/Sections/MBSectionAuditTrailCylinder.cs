/*
 * Converts one cylinder audit-trail record between the data-model item and a flat backup form that
 * stores the timestamp as text. GetData copies every field from a CylinderAuditTrailItem and
 * formats its time with a fixed invariant pattern. SaveData and SaveDemoData rebuild a new item
 * from those fields, parse the text back with the same pattern, and hand it to the transceiver or
 * the demo service. Both save paths take the system id from their argument, not from the stored
 * IDSystem, so a record can be restored under another system.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionAuditTrailCylinder : Base.MBDataPart
    {
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public int IDCylinder { get; set; }
        public int IDCKey { get; set; }
        public int IDElectronicKey { get; set; }
        public int IDKeyHolder { get; set; }
        /// <summary>
        /// Kept as text in the "yyyy-MM-dd HH:mm:ss" pattern, so fractions of a second are lost on
        /// a round trip and only whole seconds survive.
        /// </summary>
        public string DateTime { get; set; }
        public byte Command { get; set; }
        public byte CommandResult { get; set; }

        /*
         * Constructor
         */
        public MBSectionAuditTrailCylinder()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDCylinder = 0;
            this.IDCKey = 0;
            this.IDElectronicKey = 0;
            this.IDKeyHolder = 0;
            this.DateTime = "";
            this.Command = 0;
            this.CommandResult = 0;
        }

        /*
         * Method
         */
        public void GetData(MBContext context, CylinderAuditTrailItem auditTrailItem)
        {
            this.IDSystem = auditTrailItem.IDSystem;
            this.ID = auditTrailItem.ID;
            this.IDCylinder = auditTrailItem.IDCylinder;
            this.IDCKey = auditTrailItem.IDCKey;
            this.IDElectronicKey = auditTrailItem.IDElectronicKey;
            this.IDKeyHolder = auditTrailItem.IDKeyHolder;
            // Invariant culture keeps the text independent of the machine's locale; the pattern
            // must stay identical to the one passed to ParseExact in both save methods.
            this.DateTime = auditTrailItem.DateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            this.Command = auditTrailItem.Command;
            this.CommandResult = auditTrailItem.CommandResult;
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            var dataModel = new CylinderAuditTrailItem();
            // The caller's idSystem replaces the exported IDSystem, which is never read back.
            dataModel.IDSystem = idSystem;
            dataModel.ID = this.ID;
            dataModel.IDCylinder = this.IDCylinder;
            dataModel.IDCKey = this.IDCKey;
            dataModel.IDElectronicKey = this.IDElectronicKey;
            dataModel.IDKeyHolder = this.IDKeyHolder;
            // System.DateTime is spelled out because the property named DateTime hides the type
            // here; ParseExact throws FormatException if the text differs from the pattern,
            // including the empty string set by the constructor.
            dataModel.DateTime = System.DateTime.ParseExact(this.DateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            dataModel.Command = this.Command;
            dataModel.CommandResult = this.CommandResult;
            AuditTrailCylindersTransceiver.CreateAuditTrailItem(dataModel);
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var dataModel = new CylinderAuditTrailItem();
            dataModel.IDSystem = idSystem;
            dataModel.ID = this.ID;
            dataModel.IDCylinder = this.IDCylinder;
            dataModel.IDCKey = this.IDCKey;
            dataModel.IDElectronicKey = this.IDElectronicKey;
            dataModel.IDKeyHolder = this.IDKeyHolder;
            dataModel.DateTime = System.DateTime.ParseExact(this.DateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            dataModel.Command = this.Command;
            dataModel.CommandResult = this.CommandResult;
            // Same mapping as SaveData, but the item goes to the demo service instead of the
            // transceiver.
            AuditTrailCylindersService.CreateDemoAuditTrailItem(dataModel);
        }
    }
}

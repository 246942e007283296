/*
 * Holds a system's cylinder audit trail as the AuditTrailCylinders XML section, one entry per
 * audit item. GetData pulls the items from the transceiver and wraps each in an
 * MBSectionAuditTrailCylinder. SaveData and SaveDemoData pass each entry on to storage or to the
 * demo service, in list order.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.DataModel.Lists.AuditTrailList;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("AuditTrailCylinders")]
    public class MBSectionAuditTrailCylinders : Base.MBDataPart
    {
        /// <summary>
        /// The serialized element name is fixed as written; changing it would stop files written
        /// with it from filling this list.
        /// </summary>
        [XmlElement("AudiTrailCylinder")]
        public List<MBSectionAuditTrailCylinder> AuditTrailCylinders { get; set; }

        /*
         * Constructor
         */
        public MBSectionAuditTrailCylinders()
        {
            // Created up front so both XML deserialization and GetData can append without a null
            // check.
            this.AuditTrailCylinders = new List<MBSectionAuditTrailCylinder>();
        }

        /*
         * Method
         */
        public void GetData(MBContext context, int idSystem)
        {
            // Entries are appended to whatever the list already holds, so calling GetData twice on
            // one instance duplicates them.
            var results = AuditTrailCylindersTransceiver.GetAuditTrailBySystem(idSystem);
            for (int i = 0; i < results.Count; i++)
            {
                var result = results[i];
                var dataPart = new MBSectionAuditTrailCylinder();
                dataPart.GetData(context, result);

                this.AuditTrailCylinders.Add(dataPart);
            }
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0; i < this.AuditTrailCylinders.Count; i++)
            {
                this.AuditTrailCylinders[i].SaveData(context, idSystem);
            }
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The demo service is flagged as loaded before any entries are added; an empty list
            // still sets the flag.
            AuditTrailCylindersService.DataLoaded = true;
            for (int i = 0; i < this.AuditTrailCylinders.Count; i++)
            {
                this.AuditTrailCylinders[i].SaveDemoData(context, idSystem);
            }
        }
    }
}

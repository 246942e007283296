/*
 * Holds a system's cylinders as the Cylinders XML section, one MBSectionCylinder per entity.
 * GetData reads them from the transceiver. SaveData and SaveDemoData restore each entry in list
 * order under the caller's system id.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Cylinders")]
    public class MBSectionCylinders : Base.MBDataPart
    {
        /// <summary>
        /// List items serialize as repeated Cylinder elements under the section root.
        /// </summary>
        [XmlElement("Cylinder")]
        public List<MBSectionCylinder> Cylinders { get; set; }

        /*
         * Constructor
         */
        public MBSectionCylinders()
        {
            // Initialized so the loops and Add calls never see a null list.
            this.Cylinders = new List<MBSectionCylinder>();
        }

        /*
         * Method
         */
        public void GetData(MBContext context, int idSystem)
        {
            // Appends to the current list; a second call on the same instance adds the cylinders
            // again.
            var entities = CylindersTransceiver.GetCylindersBySystem(idSystem);
            for (int i = 0; i < entities.Count; i++)
            {
                var entity = entities[i];
                var dataPart = new MBSectionCylinder();
                dataPart.GetData(context, entity);

                this.Cylinders.Add(dataPart);
            }
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0; i < this.Cylinders.Count; i++)
            {
                this.Cylinders[i].SaveData(context, idSystem);
            }
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // Flags the demo service as loaded before the cylinders are inserted, including when
            // the list is empty.
            CylindersService.DataLoaded = true;
            for (int i = 0; i < this.Cylinders.Count; i++)
            {
                this.Cylinders[i].SaveDemoData(context, idSystem);
            }
        }
    }
}

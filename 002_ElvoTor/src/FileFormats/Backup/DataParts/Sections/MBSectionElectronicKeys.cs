/*
 * Backs up and restores all electronic keys of one system as a list of MBSectionElectronicKey
 * records. GetData loads the system's keys through ElectronicKeysTransceiver and wraps each one.
 * SaveData and SaveDemoData pass the restore system ID to every record in list order, and the demo
 * path first raises ElectronicKeysService.DataLoaded.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("ElectronicKeys")]
    public class MBSectionElectronicKeys : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        #region Properties

        /// <summary>
        /// Each record is written as a repeated ElectronicKey element directly under the
        /// ElectronicKeys root, with no extra wrapper element.
        /// </summary>
        [XmlElement("ElectronicKey")]
        public List<MBSectionElectronicKey> ElectronicKeys { get; set; }

        #endregion

        #region public constructors

        /// <summary>
        /// Konstruktor sekce s E-Klíči
        /// </summary>
        public MBSectionElectronicKeys()
        {
            this.ElectronicKeys = new List<MBSectionElectronicKey>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Načtení informací pro E-Klíče
        /// </summary>
        /// <param name="context">Kontext pro załohování</param>
        public void GetData(MBContext context, int idSystem)
        {
            // Records are appended to the existing list, so calling GetData twice on the same
            // section duplicates every key.
            ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysTransceiver.GetElectronicKeysBySystem(idSystem);

            int electronicKeysCount = electronicKeys.Count;
            for (int index = 0; index < electronicKeysCount; index++)
            {
                ElectronicKey electronicKey = electronicKeys[index];

                MBSectionElectronicKey mbElectronicKey = new MBSectionElectronicKey();
                mbElectronicKey.GetData(context, electronicKey);
                this.ElectronicKeys.Add(mbElectronicKey);
            }
        }

        /// <summary>
        /// Uložení E-Klíčů
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveData(MBContext context, int idSystem)
        {
            int electronicKeysCount = this.ElectronicKeys.Count;
            for (int index = 0; index < electronicKeysCount; index++)
                this.ElectronicKeys[index].SaveData(context, idSystem);
        }

        /// <summary>
        /// Uložení E-Klíčů pro demo
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The service is marked as loaded before any key is added, even when the list is
            // empty.
            ElectronicKeysService.DataLoaded = true;

            int electronicKeysCount = this.ElectronicKeys.Count;
            for (int index = 0; index < electronicKeysCount; index++)
                this.ElectronicKeys[index].SaveDemoData(context, idSystem);
        }

        #endregion
    }
}

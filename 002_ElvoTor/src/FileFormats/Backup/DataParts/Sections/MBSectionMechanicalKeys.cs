/*
 * Backs up and restores all mechanical keys of one system as MBSectionMechanicalKey records.
 * GetData loads them with MechanicalKeysTransceiver and wraps each one in order. On restore,
 * SaveData and SaveDemoData pass the target system ID to every record, and the demo path first
 * sets MechanicalKeysService.DataLoaded.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("MechanicalKeys")]
    public class MBSectionMechanicalKeys : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        #region Properties

        /// <summary>
        /// Each record is serialized as a repeated MechanicalKey element directly under the
        /// MechanicalKeys root, without a wrapping list element.
        /// </summary>
        [XmlElement("MechanicalKey")]
        public List<MBSectionMechanicalKey> MechanicalKeys { get; set; }

        #endregion

        #region public constructors

        /// <summary>
        /// Konstruktor sekce s mechanickými klíči
        /// </summary>
        public MBSectionMechanicalKeys()
        {
            this.MechanicalKeys = new List<MBSectionMechanicalKey>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Načtení informací pro mechanické klíče
        /// </summary>
        /// <param name="context">Kontext pro załohování</param>
        public void GetData(MBContext context, int idSystem)
        {
            // The results are appended to MechanicalKeys, so running GetData twice on one section
            // yields every key twice.
            ObservableCollection<MechanicalKey> mechanicalKeys = MechanicalKeysTransceiver.GetMechanicalKeysBySystem(idSystem);

            int mechanicalKeysCount = mechanicalKeys.Count;
            for (int index = 0; index < mechanicalKeysCount; index++)
            {
                MechanicalKey mechanicalKey = mechanicalKeys[index];

                MBSectionMechanicalKey mbMechanicalKey = new MBSectionMechanicalKey();
                mbMechanicalKey.GetData(context, mechanicalKey);
                this.MechanicalKeys.Add(mbMechanicalKey);
            }
        }
        /// <summary>
        /// Uložení mechanických klíčů
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveData(MBContext context, int idSystem)        
        {
            // Each record is restored in list order with the same idSystem.
            int mechanicalKeysCount = this.MechanicalKeys.Count;
            for (int index = 0; index < mechanicalKeysCount; index++)
                this.MechanicalKeys[index].SaveData(context, idSystem);
        }

        /// <summary>
        /// Uložení mechanických klíčů pro demo
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveDemoData(MBContext context, int idSystem)        
        {
            // DataLoaded is set before the loop, so an empty backup still leaves the service
            // marked as loaded.
            MechanicalKeysService.DataLoaded = true;

            int mechanicalKeysCount = this.MechanicalKeys.Count;
            for (int index = 0; index < mechanicalKeysCount; index++)
                this.MechanicalKeys[index].SaveDemoData(context, idSystem);
        }

        #endregion
    }
}

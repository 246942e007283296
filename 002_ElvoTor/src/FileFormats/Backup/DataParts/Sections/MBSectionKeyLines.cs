/*
 * Backs up and restores all key lines of one system as a list of MBSectionKeyLine records. GetData
 * reads the system's key lines through KeyLinesTransceiver and converts each one in turn. SaveData
 * and SaveDemoData hand the target system ID to each record in list order, and the demo path first
 * sets KeyLinesService.DataLoaded.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("KeyLines")]
    public class MBSectionKeyLines : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        #region Properties

        /// <summary>
        /// Records serialize as repeated KeyLine elements directly inside the KeyLines root.
        /// </summary>
        [XmlElement("KeyLine")]
        public List<MBSectionKeyLine> KeyLines { get; set; }

        #endregion

        #region public constructors

        /// <summary>
        /// Konstruktor sekce s klíčovými linkami
        /// </summary>
        public MBSectionKeyLines()
        {
            this.KeyLines = new List<MBSectionKeyLine>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Načtení informací pro klíčové linky
        /// </summary>
        /// <param name="context">Kontext pro załohování</param>
        public void GetData(MBContext context, int idSystem)
        {
            // New records are added after any already in the list, so a second GetData call
            // repeats every key line.
            ObservableCollection<KeyLine> keyLines = KeyLinesTransceiver.GetKeyLinesBySystem(idSystem);

            int keyLinesCount = keyLines.Count;
            for (int index = 0; index < keyLinesCount; index++)
            {
                KeyLine keyLine = keyLines[index];

                MBSectionKeyLine mbKeyLine = new MBSectionKeyLine();
                mbKeyLine.GetData(context, keyLine);
                this.KeyLines.Add(mbKeyLine);
            }
        }

        /// <summary>
        /// Uložení klíčových linek
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveData(MBContext context, int idSystem)
        {
            int keyLinesCount = this.KeyLines.Count;
            for (int index = 0; index < keyLinesCount; index++)
                this.KeyLines[index].SaveData(context, idSystem);
        }

        /// <summary>
        /// Uložení klíčových linek pro demo
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The flag is raised before the loop, so it is set even when the backup holds no key
            // lines.
            KeyLinesService.DataLoaded = true;

            int keyLinesCount = this.KeyLines.Count;
            for (int index = 0; index < keyLinesCount; index++)
                this.KeyLines[index].SaveDemoData(context, idSystem);
        }

        #endregion
    }
}

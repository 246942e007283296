/*
 * Backs up and restores the general column layouts, meaning those read with user and user group
 * IDs of zero, each stored per list ID as a binary blob. The section queries every such layout,
 * wraps each row in an MBSectionGeneralColumnsSetting and keeps the blob as hexadecimal text so it
 * fits in XML. On restore, each setting turns the text back into bytes and writes it with the same
 * zero user and group IDs. It writes either through ColumnsTransceiver or, for demo data, through
 * ColumnsService.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("GeneralColumns")]
    public class MBSectionGeneralColumns : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        #region Properties

        /// <summary>
        /// Each setting becomes a repeated GeneralColumnsSetting element under the GeneralColumns
        /// root.
        /// </summary>
        [XmlElement("GeneralColumnsSetting")]
        public List<MBSectionGeneralColumnsSetting> ColumnsSettings { get; set; }

        #endregion

        #region public constructors

        /// <summary>
        /// Konstruktor sekce s obecným nastavením sloupců
        /// </summary>
        public MBSectionGeneralColumns()
        {
            this.ColumnsSettings = new List<MBSectionGeneralColumnsSetting>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Načtení informací pro obecné nastavení sloupců
        /// </summary>
        /// <param name="context">Kontext pro załohování</param>
        public void GetData(MBContext context)
        {
            // The using block disposes the connection even when the query or a row read throws.
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Columns.GetAllColumnsByUser);
                command.AddParameter("ServiceUser_ID", DatabaseParameterFieldType.Integer, 0);
                command.AddParameter("ServiceUserGroup_ID", DatabaseParameterFieldType.Integer, 0);

                // Values are read from the current row, with column 0 as the list ID and column 1
                // as the settings blob. NextRow then moves on, so the loop relies on CountRows
                // matching the rows actually returned.
                IDatabaseRows rows = command.ExecuteQuery();
                int rowsCount = rows.CountRows();
                for (int index = 0; index < rowsCount; index++)
                {
                    MBSectionGeneralColumnsSetting columnsSetting = new MBSectionGeneralColumnsSetting();
                    columnsSetting.GetData(context, rows.GetInteger(0), rows.GetBytes(1));
                    this.ColumnsSettings.Add(columnsSetting);

                    rows.NextRow();
                }
                // The reader is closed explicitly before the connection is disposed.
                rows.Close();
            }
        }

        /// <summary>
        /// Uložení obecného nastavení sloupců
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveData(MBContext context)
        {
            int columnsSettingsCount = this.ColumnsSettings.Count;
            for (int index = 0; index < columnsSettingsCount; index++)
                this.ColumnsSettings[index].SaveData(context);
        }

        /// <summary>
        /// Uložení obecného nastavení sloupců pro demo
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveDemoData(MBContext context)
        {
            int columnsSettingsCount = this.ColumnsSettings.Count;
            for (int index = 0; index < columnsSettingsCount; index++)
                this.ColumnsSettings[index].SaveDemoData(context);
        }

        #endregion
    }

    /// <summary>
    /// Holds one list's column layout, with the binary setup kept as hexadecimal text for the XML
    /// file.
    /// </summary>
    public class MBSectionGeneralColumnsSetting : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        #region Properties

        public int IDList { get; set; }

        public string ColumnsSetup { get; set; }

        #endregion

        #region public constructors

        /// <summary>
        /// Konstruktor položky s obecným nastavením sloupců
        /// </summary>
        public MBSectionGeneralColumnsSetting()
        {
            this.IDList = 0;
            this.ColumnsSetup = "";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Načtení informací pro obecné nastavení sloupců
        /// </summary>
        /// <param name="context">Kontext pro załohování</param>
        public void GetData(MBContext context, int idList, byte[] columnsSetup)
        {
            this.IDList = idList;

            // A null blob is replaced by an empty byte array, so the conversion always receives an
            // array.
            if (columnsSetup == null)
                this.ColumnsSetup = HexadecimalUtils.ByteArrayToHexadecimal(new byte[] { });
            else
                this.ColumnsSetup = HexadecimalUtils.ByteArrayToHexadecimal(columnsSetup);
        }

        /// <summary>
        /// Uložení obecného nastavení sloupců
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveData(MBContext context)
        {
            byte[] columnsSettings = HexadecimalUtils.HexadecimalToByteArray(this.ColumnsSetup);
            // An empty layout writes nothing, so a list with no stored setup is not recreated on
            // restore.
            if (columnsSettings.Length == 0)
                return;

            // The two zeros match the user and user group IDs used in the query in
            // MBSectionGeneralColumns.GetData, so the layout is restored as a general one.
            ColumnsTransceiver.CreateColumns(0, 0, this.IDList, columnsSettings);
        }

        /// <summary>
        /// Uložení obecného nastavení sloupců pro demo
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveDemoData(MBContext context)
        {
            byte[] columnsSettings = HexadecimalUtils.HexadecimalToByteArray(this.ColumnsSetup);
            if (columnsSettings.Length == 0)
                return;

            // The demo restore hands the same bytes and zero IDs to ColumnsService instead of
            // writing through ColumnsTransceiver.
            ColumnsService.SetDemoColumns(0, 0, this.IDList, columnsSettings);
        }

        #endregion
    }
}

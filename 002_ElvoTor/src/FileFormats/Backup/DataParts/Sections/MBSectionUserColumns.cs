/*
 * Backs up all the column settings saved by one user, as a list of MBSectionUserColumnsSetting
 * entries. GetData reads them straight from the database through a stored procedure and builds one
 * entry per row. SaveData and SaveDemoData pass each entry, in list order, to that entry's own
 * save method along with the target user.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Columns")]
    public class MBSectionUserColumns : MBDataPart
    {
        public MBSectionUserColumns()
        {
            ColumnsSettings = new List<MBSectionUserColumnsSetting>();
        }

        /// <summary>
        /// Because of XmlElement, the entries appear as repeated ColumnsSetting elements directly
        /// under the Columns root, with no wrapping list element.
        /// </summary>
        [XmlElement("ColumnsSetting")]
        public List<MBSectionUserColumnsSetting> ColumnsSettings { get; set; }

        public void GetData(MBContext context, User user)
        {
            using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                IDatabaseCommand command;
                IDatabaseRows rows;
                int countRows;
                MBSectionUserColumnsSetting columnsSetting;

                command = conn.CreateCommand(StoredProcedureNames.Columns.GetAllColumnsByUser);
                command.AddParameter("@pIDSystem", DatabaseParameterFieldType.Integer, user.IDSystem);
                command.AddParameter("@pIDUser", DatabaseParameterFieldType.Integer, user.ID);
                // Each row gives the list id in column 0 and the setup bytes in column 1. The loop
                // takes the row count from CountRows first, then reads the current row and moves
                // to the next one.
                rows = command.ExecuteQuery();

                countRows = rows.CountRows();

                for (int index = 0; index < countRows; index++)
                {
                    columnsSetting = new MBSectionUserColumnsSetting();

                    columnsSetting.GetData(context, user, rows.GetInteger(0), rows.GetBytes(1));

                    ColumnsSettings.Add(columnsSetting);

                    rows.NextRow();
                }

                // The rows are closed inside the using block, before the connection is disposed.
                rows.Close();
            }
        }

        public void SaveData(MBContext context, User user)
        {
            int countColumnsSettings = ColumnsSettings.Count;

            for (int index = 0; index < countColumnsSettings; index++)
            {
                ColumnsSettings[index].SaveData(context, user);
            }
        }

        public void SaveDemoData(MBContext context, User user)
        {
            int countColumnsSettings = ColumnsSettings.Count;

            for (int index = 0; index < countColumnsSettings; index++)
            {
                ColumnsSettings[index].SaveDemoData(context, user);
            }
        }
    }
}

/*
 * Holds one user's column setup for one list, with the setup bytes kept as hexadecimal text.
 * GetData stores the user's ids together with the list id and encodes the bytes. The save methods
 * decode the bytes and write them for the user passed in, through ColumnsTransceiver or, for demo
 * data, through ColumnsService.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionUserColumnsSetting : MBDataPart
    {
        public MBSectionUserColumnsSetting()
        {
            IDSystem = 0;
            IDUser = 0;
            IDList = 0;
            ColumnsSetup = "";
        }

        public int IDSystem { get; set; }
        public int IDUser { get; set; }
        public int IDList { get; set; }
        public string ColumnsSetup { get; set; }

        public void GetData(MBContext context, User user, int idList, byte[] columnsSetup)
        {
            IDSystem = user.IDSystem;
            IDUser = user.ID;
            IDList = idList;

            // A null setup is encoded as an empty byte array, so a null setup and an empty one end
            // up stored the same way.
            if (columnsSetup == null)
            {
                ColumnsSetup = HexadecimalUtils.ByteArrayToHexadecimal(new byte[0]);
            }
            else
            {
                ColumnsSetup = HexadecimalUtils.ByteArrayToHexadecimal(columnsSetup);
            }
        }

        public void SaveData(MBContext context, User user)
        {
            byte[] columnsSetup = HexadecimalUtils.HexadecimalToByteArray(ColumnsSetup);

            // An empty setup, including one that was null when backed up, restores no row for this
            // list.
            if (columnsSetup.Length == 0)
            {
                return;
            }

            // The row is written under the ids of the user passed in, not under the stored
            // IDSystem and IDUser.
            ColumnsTransceiver.CreateColumns(user.IDSystem, user.ID, IDList, columnsSetup);
        }

        public void SaveDemoData(MBContext context, User user)
        {
            byte[] columnsSetup = HexadecimalUtils.HexadecimalToByteArray(ColumnsSetup);

            if (columnsSetup.Length == 0)
            {
                return;
            }

            ColumnsService.SetDemoColumns(user.IDSystem, user.ID, IDList, columnsSetup);
        }
    }
}

using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.IO;

namespace ElvoTor.UIModel.Columns
{
    /// <summary>
    /// Turns the columns a user picked for a list into the bytes stored for the user and back: the
    /// number of columns as an Int32, then each column's field and width, in the order shown.
    /// </summary>
    public static class ColumnsParser
    {
        #region Public methods
        public static byte[] DataToRaw(ColumnsDataModel columns)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(columns.Fields.Count);
                foreach (ColumnsInformation field in columns.Fields)
                {
                    writer.Write((int)field.Field);
                    writer.Write(field.Width);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Each stored field takes the rest of its information from the columns service; a field
        /// that the list no longer has is skipped.
        /// </summary>
        public static void RawToData(byte[] raw, ref ColumnsDataModel columns)
        {
            IColumnsService columnsService = ServiceLocator.Current.GetService<IColumnsService>();

            using (BinaryReader reader = new BinaryReader(new MemoryStream(raw)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    Columns field = (Columns)reader.ReadInt32();
                    int width = reader.ReadInt32();

                    ColumnsInformation information = columnsService.GetFieldInformation(columns.Collection, field);
                    if (information != null)
                    {
                        information.Width = width;
                        columns.Fields.Add(information);
                    }
                }
            }
        }
        #endregion
    }
}

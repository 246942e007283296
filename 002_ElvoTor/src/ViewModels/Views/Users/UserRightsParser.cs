using ElvoTor.DataModel;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using System.IO;

namespace ElvoTor.ViewModels.Views.Users
{
    /// <summary>
    /// Turns a user's rights tree into the bytes stored for the user and back. Each item is written
    /// whole, before its children: type, mode, name, description, what it shows, which option is
    /// checked and the number of its children; a level starts with the number of its items.
    /// </summary>
    public static class UserRightsParser
    {
        #region Public methods
        public static byte[] DataToRaw(UserRightItems items)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writeItems(writer, items.Items);

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The stored tree replaces the items, for the user and role given; null or empty data
        /// leaves the items as they are.
        /// </summary>
        public static void RawToData(byte[] raw, int idUser, UserRole userRole, ref UserRightItems items)
        {
            if (raw == null || raw.Length == 0)
            {
                return;
            }

            UserRightItems result = new UserRightItems(idUser, userRole);

            using (BinaryReader reader = new BinaryReader(new MemoryStream(raw)))
            {
                readItems(reader, result.Items);
            }

            items = result;
        }
        #endregion

        #region Private methods
        private static void writeItems(BinaryWriter writer, UserRightChildItems items)
        {
            writer.Write(items.Count);
            foreach (UserRightItem item in items)
            {
                writer.Write((int)item.ItemType);
                writer.Write((int)item.Mode);
                writer.Write(item.Name ?? string.Empty);
                writer.Write(item.Description ?? string.Empty);
                writer.Write(item.Visible);
                writer.Write(item.HideNoVisible);
                writer.Write(item.ViewVisible);
                writer.Write(item.FullYesVisible);
                writer.Write(item.IsEnabled);
                writer.Write(item.GroupRight);
                writer.Write(item.HideNoChecked);
                writer.Write(item.ViewChecked);

                writeItems(writer, item.Items);
            }
        }

        /// <summary>
        /// A Boolean mode item comes back as a yes/no right.
        /// </summary>
        private static void readItems(BinaryReader reader, UserRightChildItems items)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                UserRightItemType type = (UserRightItemType)reader.ReadInt32();
                UserRightItemMode mode = (UserRightItemMode)reader.ReadInt32();
                string name = reader.ReadString();
                string description = reader.ReadString();
                bool visible = reader.ReadBoolean();
                bool hideNoVisible = reader.ReadBoolean();
                bool viewVisible = reader.ReadBoolean();
                bool fullYesVisible = reader.ReadBoolean();
                bool isEnabled = reader.ReadBoolean();
                bool groupRight = reader.ReadBoolean();

                UserRightItem item = mode == UserRightItemMode.Boolean
                    ? new UserRightBooleanItem(type, name, description, visible, hideNoVisible, viewVisible, fullYesVisible, isEnabled, groupRight)
                    : new UserRightItem(type, mode, name, description, visible, hideNoVisible, viewVisible, fullYesVisible, isEnabled, groupRight);
                item.HideNoChecked = reader.ReadBoolean();
                item.ViewChecked = reader.ReadBoolean();

                items.AddUserRight(item);
                readItems(reader, item.Items);
            }
        }
        #endregion
    }
}

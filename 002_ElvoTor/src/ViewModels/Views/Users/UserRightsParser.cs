using ElvoTor.DataModel;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using System.Collections.Generic;
using System.IO;

namespace ElvoTor.ViewModels.Views.Users
{
    /// <summary>
    /// Turns a user's rights tree into the bytes stored for the user and back: one record for each
    /// item of the tree, its type as an Int32 and then its state as one byte.
    /// </summary>
    public static class UserRightsParser
    {
        #region Constants
        private const byte STATE_HIDE_NO = 0;
        private const byte STATE_VIEW = 1;
        private const byte STATE_FULL_YES = 2;
        #endregion

        #region Public methods
        public static byte[] DataToRaw(UserRightItems items)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                foreach (UserRightItem item in getAllItems(items.Items))
                {
                    writer.Write((int)item.ItemType);
                    writer.Write(getState(item));
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Null or empty data leaves the items as the role's defaults made them; a stored type that
        /// the tree no longer has is skipped.
        /// </summary>
        public static void RawToData(byte[] raw, int idUser, UserRole userRole, ref UserRightItems items)
        {
            if (raw == null || raw.Length == 0)
            {
                return;
            }

            Dictionary<UserRightItemType, UserRightItem> itemsByType = new Dictionary<UserRightItemType, UserRightItem>();
            foreach (UserRightItem item in getAllItems(items.Items))
            {
                itemsByType[item.ItemType] = item;
            }

            using (BinaryReader reader = new BinaryReader(new MemoryStream(raw)))
            {
                while (reader.BaseStream.Position + 5 <= reader.BaseStream.Length)
                {
                    UserRightItemType type = (UserRightItemType)reader.ReadInt32();
                    byte state = reader.ReadByte();

                    if (itemsByType.TryGetValue(type, out UserRightItem item))
                    {
                        item.HideNoChecked = state == STATE_HIDE_NO;
                        item.ViewChecked = state == STATE_VIEW;
                    }
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// An item with neither hide/no nor view checked has the full/yes right.
        /// </summary>
        private static byte getState(UserRightItem item)
        {
            if (item.HideNoChecked)
            {
                return STATE_HIDE_NO;
            }

            if (item.ViewChecked)
            {
                return STATE_VIEW;
            }

            return STATE_FULL_YES;
        }

        /// <summary>
        /// The tree in depth-first order, each item before its children.
        /// </summary>
        private static IEnumerable<UserRightItem> getAllItems(IEnumerable<UserRightItem> items)
        {
            foreach (UserRightItem item in items)
            {
                yield return item;

                foreach (UserRightItem child in getAllItems(item.Items))
                {
                    yield return child;
                }
            }
        }
        #endregion
    }
}

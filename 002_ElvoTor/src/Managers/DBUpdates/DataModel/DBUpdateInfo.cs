/*
 * Describes one pending update by its ID, its description and the full type name used later to
 * create it. Instances compare by ID, so a list of them sorts in ascending order.
 */
using System;
namespace ElvoTor.Managers.DBUpdates.DataModel
{
    public class DBUpdateInfo : IComparable<DBUpdateInfo>
    {
        public DBUpdateInfo(int id, string description, string typeFullName)
        {
            ID = id;
            Description = description;
            TypeFullName = typeFullName;
        }

        public int ID { get; private set; }
        public string Description { get; private set; }

        public string TypeFullName { get; private set; }

        #region IComparable

        public int CompareTo(DBUpdateInfo other)
        {
            // List.Sort is not stable, so two entries with the same ID may end up in either order.
            return ID.CompareTo(other.ID);
        }

        #endregion
    }
}

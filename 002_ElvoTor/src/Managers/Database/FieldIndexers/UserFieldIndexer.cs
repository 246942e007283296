/*
 * Builds User objects from database rows, reading each column at a position looked up once by
 * GenerateFieldIndexes. Read casts Role and Status from bytes to enums and copies the rest as
 * integers and strings. All positions start at -1, and IsInitialized checks only IDSystem.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.User;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a user result set so rows can be read by index.
    /// </summary>
    public class UserFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each field holds the position of the column with the same name. A value of -1 means the
        /// position has not been looked up yet.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDEmployee = -1;
        public int Name = -1;
        public int Role = -1;
        public int Status = -1;
        public int Notes = -1;
        public int Language = -1;
        public int IDCKey = -1;

        public UserFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, because GenerateFieldIndexes sets all nine positions
                // together.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDEmployee = rows.GetFieldIndex("IDEmployee");
            this.Name = rows.GetFieldIndex("Name");
            this.Role = rows.GetFieldIndex("Role");
            this.Status = rows.GetFieldIndex("Status");
            this.Notes = rows.GetFieldIndex("Notes");
            this.Language = rows.GetFieldIndex("Language");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public User Read(IDatabaseRows rows)
        {
            // The user is built inside the ValidationsIgnorer scope, which is disposed on exit,
            // even if a read throws.
            using (new ValidationsIgnorer())
            {
                User result = new User();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDEmployee = rows.GetInteger(this.IDEmployee);
                result.Name = rows.GetString(this.Name);
                // Both bytes are cast without a range check, so any stored value gives an enum
                // value.
                result.Role = (UserRole)rows.GetByte(this.Role);
                result.Status = (UserStatus)rows.GetByte(this.Status);
                result.Notes = rows.GetString(this.Notes);
                result.Language = rows.GetString(this.Language);
                result.IDCKey = rows.GetInteger(this.IDCKey);

                return result;
            }
        }
    }
}

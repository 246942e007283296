/*
 * Builds SystemData objects from rows of the systems table, reading each column at a position
 * looked up once by GenerateFieldIndexes. Read creates the object with an initializer, casts
 * EncryptionMode and Type from bytes to enums and reads DSTEnabled as a boolean. Unlike the other
 * indexers, this one has no IDSystem column, so IsInitialized tests the ID position instead.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Systems;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a systems result set so rows can be read by index.
    /// </summary>
    public class SystemDataFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each field holds the position of the column with the same name. A value of -1 means the
        /// position has not been looked up yet.
        /// </summary>
        public int ID = -1;
        public int SystemNumber = -1;
        public int Project = -1;
        public int Version = -1;
        public int Notes = -1;
        public int CustomerName = -1;
        public int CustomerAddress = -1;
        public int CustomerCity = -1;
        public int CustomerZipCode = -1;
        public int CustomerCountry = -1;
        public int CustomerPhone = -1;
        public int CustomerEmail = -1;
        public int EncryptionMode = -1;
        public int Type = -1;
        public int DSTEnabled = -1;

        public SystemDataFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // ID takes the place of IDSystem as the readiness flag, because this row is itself
                // the system and has no IDSystem column.
                return this.ID != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            // All fifteen positions are set in this one call, which is what allows IsInitialized
            // to check ID alone.
            this.ID = rows.GetFieldIndex("ID");
            this.SystemNumber = rows.GetFieldIndex("SystemNumber");
            this.Project = rows.GetFieldIndex("Project");
            this.Version = rows.GetFieldIndex("Version");
            this.Notes = rows.GetFieldIndex("Notes");
            this.CustomerName = rows.GetFieldIndex("CustomerName");
            this.CustomerAddress = rows.GetFieldIndex("CustomerAddress");
            this.CustomerCity = rows.GetFieldIndex("CustomerCity");
            this.CustomerZipCode = rows.GetFieldIndex("CustomerZipCode");
            this.CustomerCountry = rows.GetFieldIndex("CustomerCountry");
            this.CustomerPhone = rows.GetFieldIndex("CustomerPhone");
            this.CustomerEmail = rows.GetFieldIndex("CustomerEmail");
            this.EncryptionMode = rows.GetFieldIndex("EncryptionMode");
            this.Type = rows.GetFieldIndex("Type");
            this.DSTEnabled = rows.GetFieldIndex("DSTEnabled");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public SystemData Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                // The initializer's property assignments run in the order written, all inside the
                // ValidationsIgnorer scope, which is disposed even if a read throws.
                return new SystemData()
                {
                    ID = rows.GetInteger(this.ID),
                    SystemNumber = rows.GetString(this.SystemNumber),
                    Project = rows.GetString(this.Project),
                    Version = rows.GetInteger(this.Version),
                    Notes = rows.GetString(this.Notes),
                    CustomerName = rows.GetString(this.CustomerName),
                    CustomerAddress = rows.GetString(this.CustomerAddress),
                    CustomerCity = rows.GetString(this.CustomerCity),
                    CustomerZipCode = rows.GetString(this.CustomerZipCode),
                    CustomerCountry = rows.GetString(this.CustomerCountry),
                    CustomerPhone = rows.GetString(this.CustomerPhone),
                    CustomerEmail = rows.GetString(this.CustomerEmail),
                    EncryptionMode = (SystemEncryptionMode)rows.GetByte(this.EncryptionMode),
                    Type = (SystemType)rows.GetByte(this.Type),
                    DSTEnabled = rows.GetBoolean(this.DSTEnabled),
                };
            }
        }
    }
}

/*
 * Maps a system key row onto a CLIQAPISystemKeyInformationExtended object. GenerateFieldIndexes
 * looks up the eleven column positions once per result set. Read then fills the current row's IDs
 * and integers, casts two bytes to enums, and wraps five byte-array columns each in
 * ProtectedBytes. Positions left at -1 make the matching read throw the wrapped conversion
 * exception.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a CLIQ system key result set so rows can be read by index.
    /// </summary>
    public class CLIQAPISystemKeyInformationExtendedFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDSystemKey = -1;
        public int FCode = -1;
        public int Group = -1;
        public int UID = -1;
        public int Status = -1;
        public int Kswid = -1;
        public int KswidPwd = -1;
        public int PIN = -1;
        public int PUK = -1;
        public int KUpdate = -1;

        /// <summary>
        /// Positions start at -1 and IsInitialized checks only IDSystem, so a partly matching
        /// result set still counts as initialized.
        /// </summary>
        public CLIQAPISystemKeyInformationExtendedFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.IDSystemKey = rows.GetFieldIndex("IDSystemKey");
            this.FCode = rows.GetFieldIndex("FCode");
            // The column is looked up by the literal name "Group". The lookup matches by name and
            // does not care that this is also a keyword in queries.
            this.Group = rows.GetFieldIndex("Group");
            this.UID = rows.GetFieldIndex("UID");
            this.Status = rows.GetFieldIndex("Status");
            this.Kswid = rows.GetFieldIndex("Kswid");
            this.KswidPwd = rows.GetFieldIndex("KswidPwd");
            this.PIN = rows.GetFieldIndex("PIN");
            this.PUK = rows.GetFieldIndex("PUK");
            this.KUpdate = rows.GetFieldIndex("KUpdate");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public CLIQAPISystemKeyInformationExtended Read(IDatabaseRows rows)
        {
            CLIQAPISystemKeyInformationExtended result = new CLIQAPISystemKeyInformationExtended();
            result.IDSystem = rows.GetInteger(this.IDSystem);
            result.IDSystemKey = rows.GetInteger(this.IDSystemKey);
            // FCode and Status are cast from bytes to their enums without range checks.
            result.FCode = (CLIQAPIFCode)rows.GetByte(this.FCode);
            result.Group = rows.GetInteger(this.Group);
            result.UID = rows.GetInteger(this.UID);
            result.Status = (CLIQAPISystemKeyStatus)rows.GetByte(this.Status);
            // Each byte column gets its own ProtectedBytes instance. A null column passes null to
            // that constructor.
            result.Kswid = new ProtectedBytes(rows.GetBytes(this.Kswid));
            // The KswidPwd column is stored in the KSWIDPWD property. Only the casing differs, so
            // searches by name need to allow for both spellings.
            result.KSWIDPWD = new ProtectedBytes(rows.GetBytes(this.KswidPwd));
            result.PIN = new ProtectedBytes(rows.GetBytes(this.PIN));
            result.PUK = new ProtectedBytes(rows.GetBytes(this.PUK));
            result.KUpdate = new ProtectedBytes(rows.GetBytes(this.KUpdate));

            return result;
        }
    }
}

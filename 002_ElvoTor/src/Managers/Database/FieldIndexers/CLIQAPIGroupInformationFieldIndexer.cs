/*
 * Maps rows of a CLIQ group result set onto CLIQAPIGroupInformation objects. GenerateFieldIndexes
 * must run first to store the position of each of the five columns, found by name. Read then
 * fetches the values by those positions, so one indexer serves every row of the set.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a CLIQ group result set so rows can be read by index.
    /// </summary>
    public class CLIQAPIGroupInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int FCode = -1;
        public int Group = -1;
        public int SID = -1;
        public int KGR = -1;

        public CLIQAPIGroupInformationFieldIndexer() { }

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
            this.FCode = rows.GetFieldIndex("FCode");
            this.Group = rows.GetFieldIndex("Group");
            this.SID = rows.GetFieldIndex("SID");
            this.KGR = rows.GetFieldIndex("KGR");
        }

        public CLIQAPIGroupInformation Read(IDatabaseRows rows)
        {
            CLIQAPIGroupInformation result = new CLIQAPIGroupInformation();
            result.IDSystem = rows.GetInteger(this.IDSystem);
            // FCode is stored as a byte and cast to CLIQAPIFCode with no check that the value is a
            // defined member.
            result.FCode = (CLIQAPIFCode)rows.GetByte(this.FCode);
            result.Group = rows.GetInteger(this.Group);
            // SID and KGR are byte columns, and each is wrapped in its own ProtectedBytes.
            result.SID = new ProtectedBytes(rows.GetBytes(this.SID));
            result.KGR = new ProtectedBytes(rows.GetBytes(this.KGR));

            return result;
        }
    }
}

/*
 * Maps a software information row onto a CLIQAPISoftwareInformation object. GenerateFieldIndexes
 * caches the four column positions, and Read uses them for the current row, casting two bytes to
 * enums and wrapping the KPWD bytes in ProtectedBytes.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a software information result set so rows can be read by index.
    /// </summary>
    public class CLIQAPISoftwareInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int AACompany = -1;
        public int SwFCode = -1;
        public int KPWD = -1;

        /// <summary>
        /// Positions stay at -1 until GenerateFieldIndexes runs.
        /// </summary>
        public CLIQAPISoftwareInformationFieldIndexer() { }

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
            this.AACompany = rows.GetFieldIndex("AACompany");
            this.SwFCode = rows.GetFieldIndex("SwFCode");
            this.KPWD = rows.GetFieldIndex("KPWD");
        }

        /// <summary>
        /// Unlike the accesses and key readers, this Read does not open a ValidationsIgnorer scope.
        /// </summary>
        public CLIQAPISoftwareInformation Read(IDatabaseRows rows)
        {
            CLIQAPISoftwareInformation result = new CLIQAPISoftwareInformation();
            result.IDSystem = rows.GetInteger(this.IDSystem);
            // Both byte columns are cast to their enums without a range check.
            result.AACompany = (CLIQAPIAACompany)rows.GetByte(this.AACompany);
            result.SwFCode = (CLIQAPIFCode)rows.GetByte(this.SwFCode);
            // A null KPWD column passes null into the ProtectedBytes constructor.
            result.KPWD = new ProtectedBytes(rows.GetBytes(this.KPWD));

            return result;
        }
    }
}

/*
 * Maps a system information row onto a CLIQAPISystemInformation object. GenerateFieldIndexes
 * caches the six column positions by name, and Read converts the current row using them: a byte
 * enum, a string, an integer enum, and two byte arrays wrapped in ProtectedBytes.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a system information result set so rows can be read by index.
    /// </summary>
    public class CLIQAPISystemInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int AACompany = -1;
        public int MKS = -1;
        public int SystemType = -1;
        public int Kdm = -1;
        public int Kdes = -1;

        /// <summary>
        /// All positions start at -1. IsInitialized reports true once the IDSystem column has been
        /// found.
        /// </summary>
        public CLIQAPISystemInformationFieldIndexer() { }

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
            this.MKS = rows.GetFieldIndex("MKS");
            this.SystemType = rows.GetFieldIndex("SystemType");
            this.Kdm = rows.GetFieldIndex("Kdm");
            this.Kdes = rows.GetFieldIndex("Kdes");
        }

        public CLIQAPISystemInformation Read(IDatabaseRows rows)
        {
            // No ValidationsIgnorer scope is opened here, unlike the accesses and key readers.
            CLIQAPISystemInformation result = new CLIQAPISystemInformation();
            result.IDSystem = rows.GetInteger(this.IDSystem);
            result.AACompany = (CLIQAPIAACompany)rows.GetByte(this.AACompany);
            result.MKS = rows.GetString(this.MKS);
            // SystemType is read as an Int32 rather than a byte, so the column must convert with
            // Convert.ToInt32 before the enum cast.
            result.SystemType = (CLIQAPISystemType)rows.GetInteger(this.SystemType);
            // Kdm and Kdes are each wrapped in their own ProtectedBytes. A null column passes null
            // to the constructor.
            result.Kdm = new ProtectedBytes(rows.GetBytes(this.Kdm));
            result.Kdes = new ProtectedBytes(rows.GetBytes(this.Kdes));

            return result;
        }
    }
}

/*
 * Builds RemotePD objects from database rows, reading each column at a position looked up once by
 * GenerateFieldIndexes and kept in a public int field. Read copies most columns straight across
 * and casts Type and Status from bytes to enums. It reads LastHeartbeat as a DateTime and the two
 * certificate columns as byte arrays. It also combines three integer columns into a single
 * FirmwareVersion. All positions start at -1, and IsInitialized checks only IDSystem to decide
 * whether the lookup has already run.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a remote PD result set so rows can be read by index.
    /// </summary>
    public class RemotePDFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each field holds the position of the column with the same name, and -1 means the
        /// position has not been looked up yet. The three FirmwareVersion positions have no
        /// property of their own on RemotePD and feed one FirmwareVersion value.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int Marking = -1;
        public int Hostname = -1;
        public int MACAddress = -1;
        public int Type = -1;
        public int Status = -1;
        public int Version = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;
        public int BRISANIAGroup = -1;
        public int CLIQGroup = -1;
        public int CLIQUID = -1;
        public int LastHeartbeat = -1;
        public int WallPDCertificate = -1;
        public int WallPDCertificatePrivate = -1;

        public RemotePDFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, because GenerateFieldIndexes sets every position in one
                // call.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.Name = rows.GetFieldIndex("Name");
            this.Marking = rows.GetFieldIndex("Marking");
            this.Hostname = rows.GetFieldIndex("Hostname");
            this.MACAddress = rows.GetFieldIndex("MACAddress");
            this.Type = rows.GetFieldIndex("Type");
            this.Status = rows.GetFieldIndex("Status");
            this.Version = rows.GetFieldIndex("Version");
            this.FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            this.FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            this.FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
            this.BRISANIAGroup = rows.GetFieldIndex("BRISANIAGroup");
            this.CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            this.CLIQUID = rows.GetFieldIndex("CLIQUID");
            this.LastHeartbeat = rows.GetFieldIndex("LastHeartbeat");
            this.WallPDCertificate = rows.GetFieldIndex("WallPDCertificate");
            this.WallPDCertificatePrivate = rows.GetFieldIndex("WallPDCertificatePrivate");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public RemotePD Read(IDatabaseRows rows)
        {
            // The object is built inside the ValidationsIgnorer scope, which is disposed on exit,
            // even if a read throws.
            using (new ValidationsIgnorer())
            {
                RemotePD result = new RemotePD();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDExternal = rows.GetString(this.IDExternal);
                result.Name = rows.GetString(this.Name);
                result.Marking = rows.GetString(this.Marking);
                result.Hostname = rows.GetString(this.Hostname);
                result.MACAddress = rows.GetString(this.MACAddress);
                // Both bytes are cast without a range check, so any stored value gives an enum
                // value.
                result.Type = (RemotePDType)rows.GetByte(this.Type);
                result.Status = (RemotePDStatus)rows.GetByte(this.Status);
                // Version is its own integer column and is separate from the three firmware
                // columns read below.
                result.Version = rows.GetInteger(this.Version);
                result.BRISANIAGroup = rows.GetInteger(this.BRISANIAGroup);
                result.CLIQGroup = rows.GetInteger(this.CLIQGroup);
                result.CLIQUID = rows.GetInteger(this.CLIQUID);
                result.LastHeartbeat = rows.GetDateTime(this.LastHeartbeat);
                result.WallPDCertificate = rows.GetBytes(this.WallPDCertificate);
                result.WallPDCertificatePrivate = rows.GetBytes(this.WallPDCertificatePrivate);
                // The major, minor and stamp columns are passed to the constructor in that order.
                // For example, column values 2, 5 and 1234 give new FirmwareVersion(2, 5, 1234).
                result.FirmwareVersion = new FirmwareVersion(rows.GetInteger(this.FirmwareVersionMajor), rows.GetInteger(this.FirmwareVersionMinor), rows.GetInteger(this.FirmwareVersionStamp));

                return result;
            }
        }
    }
}

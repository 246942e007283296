/*
 * Turns one row of the controller result set into a Controller object. GenerateFieldIndexes finds
 * each column by name once and stores its position in the public int fields, then Read uses those
 * positions to fetch typed values. It must be called first, since every index starts at -1. Read
 * creates a new Controller per call inside a ValidationsIgnorer scope and copies each column into
 * the matching property.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a controller result set so rows can be read by index.
    /// </summary>
    public class ControllerFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Column positions start at -1; IDSystem also serves as the marker that IsInitialized
        /// tests.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Marking = -1;
        public int IPAddress = -1;
        /// <summary>
        /// Port is read with GetString, so it is held as text, not as a number.
        /// </summary>
        public int Port = -1;
        public int LastHeartbeat = -1;
        public int UseCustomIP = -1;
        public int ServerCertificateThumbprint = -1;
        public int ServerGenericCertificateThumbprint = -1;
        public int LastControllerCheck = -1;
        public int CertificateCA = -1;
        public int ServerCertificateExpirationDate = -1;

        public ControllerFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested; the other twelve indexes could still be -1 without this
                // reporting false.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Overwrites every index on each call, so the indexer can be realigned to another result
        /// set with a different column order.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.Name = rows.GetFieldIndex("Name");
            this.Marking = rows.GetFieldIndex("Marking");
            this.IPAddress = rows.GetFieldIndex("IPAddress");
            this.Port = rows.GetFieldIndex("Port");
            this.LastHeartbeat = rows.GetFieldIndex("LastHeartbeat");
            this.UseCustomIP = rows.GetFieldIndex("UseCustomIP");
            this.ServerCertificateThumbprint = rows.GetFieldIndex("ServerCertificateThumbprint");
            this.ServerGenericCertificateThumbprint = rows.GetFieldIndex("ServerGenericCertificateThumbprint");
            this.LastControllerCheck = rows.GetFieldIndex("LastControllerCheck");
            this.CertificateCA = rows.GetFieldIndex("CertificateCA");
            this.ServerCertificateExpirationDate = rows.GetFieldIndex("ServerCertificateExpirationDate");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public Controller Read(IDatabaseRows rows)
        {
            // The scope is disposed when the block ends, including when a getter throws partway
            // through.
            using (new ValidationsIgnorer())
            {
                Controller result = new Controller();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.Name = rows.GetString(this.Name);
                result.Marking = rows.GetString(this.Marking);
                result.IPAddress = rows.GetString(this.IPAddress);
                result.Port = rows.GetString(this.Port);
                result.LastHeartbeat = rows.GetDateTime(this.LastHeartbeat);
                result.UseCustomIP = rows.GetBoolean(this.UseCustomIP);
                result.ServerCertificateThumbprint = rows.GetString(this.ServerCertificateThumbprint);
                result.ServerGenericCertificateThumbprint = rows.GetString(this.ServerGenericCertificateThumbprint);
                result.LastControllerCheck = rows.GetDateTime(this.LastControllerCheck);
                // The CA certificate is stored as the raw bytes of its column, with no parsing.
                result.CertificateCA = rows.GetBytes(this.CertificateCA);
                result.ServerCertificateExpirationDate = rows.GetDateTime(this.ServerCertificateExpirationDate);

                return result;
            }
        }
    }
}

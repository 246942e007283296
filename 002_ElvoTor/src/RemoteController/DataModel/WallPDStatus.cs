/*
 * Status record for one wall PD: its AACode, MKS, FCode, GR and UID, whether it is alive, its last
 * heartbeat time and its IP address. Fields are independent, and nothing here derives Alive from
 * the heartbeat time.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;
using System;

namespace ElvoTor.RemoteController.DataModel
{
    public class WallPDStatus
    {
        public WallPDStatus()
        {
            AACode = CLIQAACode.None;
            MKS = "";
            FCode = CLIQAPIFCode.None;
            GR = 0;
            UID = 0;
            // A default instance holds DateTime.MinValue, earlier than any real heartbeat time.
            LastHeartbeatDatetime = DateTime.MinValue;
            Alive = false;
            IPAddress = "";
        }

        /// <summary>
        /// The constructor takes the heartbeat time before alive, the reverse of the property order
        /// below.
        /// </summary>
        public WallPDStatus(CLIQAACode aaCode, string mks, CLIQAPIFCode fCode, int gr, int uid, DateTime lastHeaderbeatDatetime, bool alive, string ipAddress)
        {
            AACode = aaCode;
            MKS = mks;
            FCode = fCode;
            GR = gr;
            UID = uid;
            LastHeartbeatDatetime = lastHeaderbeatDatetime;
            Alive = alive;
            IPAddress = ipAddress;
        }


        public CLIQAACode AACode { get; set; }
        public string MKS { get; set; }
        public CLIQAPIFCode FCode { get; set; }
        public int GR { get; set; }
        public int UID { get; set; }
        public bool Alive { get; set; }
        public DateTime LastHeartbeatDatetime { get; set; }
        public string IPAddress { get; set; }
    }
}

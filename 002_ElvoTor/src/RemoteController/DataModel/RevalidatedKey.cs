/*
 * One revalidated key identified by FCode, Group and UID, with the time it was revalidated.
 */
using System;

namespace ElvoTor.RemoteController.DataModel
{
    public class RevalidatedKey
    {
        public RevalidatedKey()
        {
            FCode = 0;
            Group = 0;
            UID = 0;
            // DateTime.MinValue stays as the default until a time is assigned.
            RevalidatedDateTime = DateTime.MinValue;
        }

        public byte FCode { get; set; }
        public int Group { get; set; }
        public int UID { get; set; }
        public DateTime RevalidatedDateTime { get; set; }
    }
}

/*
 * Records a key by AACode, MKS, FCode, Group and UID with the time it was updated; unlike
 * ControllerJob, AACode and FCode are held as int rather than byte.
 */
using System;

namespace ElvoTor.RemoteController.DataModel
{
    public class KeyRemoteUpdatedInformation
    {
        public KeyRemoteUpdatedInformation()
        {
                AACode = 0;
                MKS = "";
                FCode = 0;
                Group = 0;
                UID = 0;
                UpdatedDateTime = DateTime.MinValue;
            }

        public int AACode { get; set; }

        public string MKS { get; set; }

        public int FCode { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }

        public DateTime UpdatedDateTime { get; set; }
    }
}

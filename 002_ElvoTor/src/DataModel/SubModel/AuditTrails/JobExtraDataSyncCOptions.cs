/*
 * Wraps a raw byte array as job extra data and converts it to and from bytes through Serializer.
 * The parameterless constructor gives an empty array rather than null. The other constructor
 * stores the caller's array as is, without copying it.
 */
using ElvoTor.DataModel.Base;
using System;
using System.IO;
using System.Linq;

namespace ElvoTor.DataModel.SubModel.AuditTrails
{
    [Serializable]
    public class JobExtraDataSyncCOptions : JobExtraData
    {
        public JobExtraDataSyncCOptions()
        {
            COptions = new byte[0];
        }

        public JobExtraDataSyncCOptions(byte[] cOptions)
        {
            COptions = cOptions;
        }

        public byte[] COptions { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }

        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            JobExtraDataSyncCOptions restored = (JobExtraDataSyncCOptions)Serializer.Deserialize(stream);

            this.COptions = restored.COptions;
        }
    }
}

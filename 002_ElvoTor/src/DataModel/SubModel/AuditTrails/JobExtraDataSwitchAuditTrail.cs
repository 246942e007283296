/*
 * Carries a single flag saying whether the audit trail is to be enabled, and converts it to and
 * from bytes through Serializer as job extra data. The parameterless constructor leaves the flag
 * off.
 */
using ElvoTor.DataModel.Base;
using System;
using System.IO;
using System.Linq;

namespace ElvoTor.DataModel.SubModel.AuditTrails
{
    [Serializable]
    public class JobExtraDataSwitchAuditTrail : JobExtraData
    {
        public JobExtraDataSwitchAuditTrail()
        {
            EnableAuditTrail = false;
        }

        public JobExtraDataSwitchAuditTrail(bool enableAuditTrail)
        {
            EnableAuditTrail = enableAuditTrail;
        }

        public bool EnableAuditTrail { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }

        /// <summary>
        /// The flag is read into a separate restored instance and then copied onto this one.
        /// </summary>
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            JobExtraDataSwitchAuditTrail restored = (JobExtraDataSwitchAuditTrail)Serializer.Deserialize(stream);

            this.EnableAuditTrail = restored.EnableAuditTrail;
        }
    }
}

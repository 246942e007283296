/*
 * Takes a snapshot of an electronic key's validity mode, schedule-use flag and validity date range
 * as job extra data, so they can be stored as bytes through Serializer and restored later.
 * Deserialize reads a separate instance and copies the four values onto this one. A new property
 * must be added both to the constructor and to that copy list to survive a round trip.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Keys;
using System;
using System.IO;
using System.Linq;

namespace ElvoTor.DataModel.SubModel.Validity
{
    [Serializable]
    public class JobExtraDataOriginalValidity : JobExtraData
    {
        public JobExtraDataOriginalValidity()
        {
        }

        public JobExtraDataOriginalValidity(ElectronicKey originalKey)
        {
            this.ValidityMode = originalKey.ValidityMode;
            this.UseSchedule = originalKey.UseSchedule;
            this.ValidityFrom = originalKey.ValidityFrom;
            this.ValidityTo = originalKey.ValidityTo;
        }

        public KeyValidityMode ValidityMode { get; set; }
        public bool UseSchedule { get; set; }
        public DateTime? ValidityFrom { get; set; }
        public DateTime? ValidityTo { get; set; }


        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }

        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            JobExtraDataOriginalValidity restored = (JobExtraDataOriginalValidity)Serializer.Deserialize(stream);

            this.ValidityMode = restored.ValidityMode;
            this.UseSchedule = restored.UseSchedule;
            this.ValidityFrom = restored.ValidityFrom;
            this.ValidityTo = restored.ValidityTo;
        }
    }

}

/*
 * Holds the options for filtering an audit trail in one of three modes, and turns them into bytes
 * and back through Serializer as job extra data. Each constructor picks the mode and sets the
 * fields that mode does not use to zero or null.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.AuditTrail;
using System;
using System.IO;
using System.Linq;

namespace ElvoTor.DataModel.SubModel.AuditTrails
{
    [Serializable]
    public class JobExtraDataAuditTrailFilter : JobExtraData
    {
        public JobExtraDataAuditTrailFilter()
        {
            FilterMode = AuditTrailFilterMode.Complete;
            NumberOfLastEvents = 0;
            FromDate = null;
            ToDate = null;
        }

        public JobExtraDataAuditTrailFilter(int numberOfLastEvents)
        {
            FilterMode = AuditTrailFilterMode.NumberLastEvents;
            NumberOfLastEvents = numberOfLastEvents;
            FromDate = null;
            ToDate = null;
        }

        /// <summary>
        /// Either bound may be null, and the dates are stored as given, with no check that fromDate
        /// comes before toDate.
        /// </summary>
        public JobExtraDataAuditTrailFilter(DateTime? fromDate, DateTime? toDate)
        {
            FilterMode = AuditTrailFilterMode.SpecificDates;
            NumberOfLastEvents = 0;
            FromDate = fromDate;
            ToDate = toDate;
        }

        public AuditTrailFilterMode FilterMode { get; set; }
        public int NumberOfLastEvents { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }


        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }

        /// <summary>
        /// A method cannot replace its own instance, so each property is copied from the freshly
        /// deserialized object onto this one. A new property needs a matching line here, or it
        /// keeps whatever value this instance already had.
        /// </summary>
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            JobExtraDataAuditTrailFilter restored = (JobExtraDataAuditTrailFilter)Serializer.Deserialize(stream);

            this.FilterMode = restored.FilterMode;
            this.NumberOfLastEvents = restored.NumberOfLastEvents;
            this.FromDate = restored.FromDate;
            this.ToDate = restored.ToDate;
        }
    }
}

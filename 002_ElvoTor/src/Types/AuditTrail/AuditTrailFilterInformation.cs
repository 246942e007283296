/*
 * Describes how an audit trail query is narrowed. Each constructor sets Mode to fit the fields it
 * fills: the complete trail, the last N events, or a date range, where either bound may be null.
 * Fields that belong to other modes keep their defaults.
 */
using System;

namespace ElvoTor.Types.AuditTrail
{
    public class AuditTrailFilterInformation
    {
        public AuditTrailFilterInformation()
        {
            Mode = AuditTrailFilterMode.Complete;
        }

        public AuditTrailFilterInformation(int numberOfEvents)
        {
            Mode = AuditTrailFilterMode.NumberLastEvents;
            NumberOfEvents = numberOfEvents;
        }

        public AuditTrailFilterInformation(DateTime? fromDateTime, DateTime? toDateTime)
        {
            Mode = AuditTrailFilterMode.SpecificDates;
            FromDateTime = fromDateTime;
            ToDateTime = toDateTime;
        }

        public AuditTrailFilterMode Mode { get; set; }
        public int NumberOfEvents { get; set; }
        public DateTime? FromDateTime { get; set; }
        public DateTime? ToDateTime { get; set; }
    }
}

using System;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Which audit trail events are read: all of them, the last AuditEventNumber ones, or those
    /// between StartDate and EndDate.
    /// </summary>
    public class AuditTrailOptionsParameter : ParameterBase
    {
        public AuditTrailOptionsParameter()
        {
        }

        public bool Complete { get; set; }
        public bool SpecificLines { get; set; }
        public int AuditEventNumber { get; set; }
        public bool SpecificDates { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}

using System;

namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// One event of the audit trail of a key: the element that caused it.
    /// </summary>
    public class CLIQAPIAuditTrailEventInformation
    {
        public CLIQAPIFCode FCode { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }
        public DateTime DateTime { get; set; }
        public byte Command { get; set; }
        public byte CommandResult { get; set; }
    }
}

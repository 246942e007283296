using System;
using System.Collections.Generic;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.AuditTrail;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Audit trails of the keys
    /// </summary>
    public interface ICLIQAPIAuditTrails
    {
        /// <summary>
        /// Reads the events of the key's audit trail that pass the filter; null when the read is
        /// cancelled
        /// </summary>
        List<CLIQAPIAuditTrailEventInformation> ReadKeyAuditTrail(CLIQAPIPDPort pdPort, AuditTrailFilterInformation filter, Func<bool> isCancelRequested);
    }
}

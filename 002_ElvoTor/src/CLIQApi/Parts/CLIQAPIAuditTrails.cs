// Stand-in for the programming device: no CLIQ device is here, so a key's audit trail reads
// no events.
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.AuditTrail;
using System;
using System.Collections.Generic;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPIAuditTrails : CLIQAPIBase, ICLIQAPIAuditTrails
    {
        public List<CLIQAPIAuditTrailEventInformation> ReadKeyAuditTrail(CLIQAPIPDPort pdPort, AuditTrailFilterInformation filter, Func<bool> isCancelRequested)
        {
            LogManager.LogTechnical($"CLIQAPIAuditTrails.ReadKeyAuditTrail - {pdPort}");

            return new List<CLIQAPIAuditTrailEventInformation>();
        }
    }
}

/*
 * Declares the single entry point of the API as twelve read-only properties, one per functional
 * part, from settings and authentication to local and remote programming devices, so callers reach
 * every part through one object.
 */
namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// The CLIQ API, by its parts
    /// </summary>
    public interface ICLIQAPI
    {
        ICLIQAPISettings Settings { get; }

        ICLIQAPIInformation Information { get; }

        ICLIQAPIAuthentication Authentication { get; }

        ICLIQAPICKeyTasks CKeyTasks { get; }

        ICLIQAPIAccesses Accesses { get; }

        ICLIQAPIGroups Groups { get; }

        ICLIQAPILocalPD LocalPD { get; }

        ICLIQAPITime Time { get; }

        ICLIQAPIAuditTrails AuditTrails { get; }

        ICLIQAPISoftware Software { get; }

        ICLIQAPISystems Systems { get; }

        ICLIQAPIRemotePD RemotePD { get; }
    }
}

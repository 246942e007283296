/*
 * Exposes the twelve parts of the API behind ICLIQAPI, each property fetching its part from
 * ServiceLocator.Current on every read; the class holds no fields or state of its own.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi
{
    /// <inheritdoc />
    /// <summary>
    /// The CLIQ API: each part is the one registered for the current login mode
    /// </summary>
    public class CLIQAPI : ICLIQAPI
    {
        #region ICLIQAPI members

        /// <summary>
        /// No part is cached: each get asks the locator again, so a reference a caller keeps goes
        /// on pointing to the part resolved at that moment even after the registrations change;
        /// read the property anew to get the current one.
        /// </summary>
        public ICLIQAPISettings Settings => ServiceLocator.Current.GetService<ICLIQAPISettings>();

        public ICLIQAPIInformation Information => ServiceLocator.Current.GetService<ICLIQAPIInformation>();

        public ICLIQAPIAuthentication Authentication => ServiceLocator.Current.GetService<ICLIQAPIAuthentication>();

        public ICLIQAPICKeyTasks CKeyTasks => ServiceLocator.Current.GetService<ICLIQAPICKeyTasks>();

        public ICLIQAPIAccesses Accesses => ServiceLocator.Current.GetService<ICLIQAPIAccesses>();

        public ICLIQAPIGroups Groups => ServiceLocator.Current.GetService<ICLIQAPIGroups>();

        public ICLIQAPILocalPD LocalPD => ServiceLocator.Current.GetService<ICLIQAPILocalPD>();

        public ICLIQAPITime Time => ServiceLocator.Current.GetService<ICLIQAPITime>();

        public ICLIQAPIAuditTrails AuditTrails => ServiceLocator.Current.GetService<ICLIQAPIAuditTrails>();

        public ICLIQAPISoftware Software => ServiceLocator.Current.GetService<ICLIQAPISoftware>();

        public ICLIQAPISystems Systems => ServiceLocator.Current.GetService<ICLIQAPISystems>();

        public ICLIQAPIRemotePD RemotePD => ServiceLocator.Current.GetService<ICLIQAPIRemotePD>();

        #endregion
    }
}

namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.DataModel;
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Definition of the C key actions.
    /// </summary>
    public interface ICKeyActions
    {
        bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, bool isApproverCKey);

        bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, ProtectedBytes kswid);

        void DisableCKey(CKey cKey);

        void MarkCKeyAsLost(CKey cKey, string message = null);

        /// <summary>
        /// Shows the lockchart of the C-Keys of the current system.
        /// </summary>
        void ShowLockchart();
    }
}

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
        /// <summary>
        /// Shows the context menu of the C-Key in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        /// <summary>
        /// Shows the card of the C-Key in the ShowCardParameter.
        /// </summary>
        void ShowCard();

        bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, bool isApproverCKey);

        bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, ProtectedBytes kswid);

        void ShowChangePIN(CLIQAPIPDPort pdPort);

        void ShowLockchart();

        void DisableCKey(CKey cKey);

        void MarkCKeyAsLost(CKey cKey, string message = null);

        void MarkCKeyAsBroken(CKey cKey);

        void ReturnCKeyToSystem(CKey cKey);
    }
}

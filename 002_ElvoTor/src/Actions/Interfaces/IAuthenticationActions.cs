namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.Types.Login;
    using ElvoTor.Types.MigrateImportRestore;
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Definition of the Authentication actions.
    /// </summary>
    public interface IAuthenticationActions
    {
        /// <summary>
        /// Set the application starting login mode.
        /// </summary>
        /// <param name="loginMode">Starting Login Mode.</param>
        void SetStartLoginMode(LoginMode loginMode);

        /// <summary>
        /// Handle the process of first login, showing all dialogs to migrate/import/restore.
        /// </summary>
        /// <returns>Result of the process.</returns>
        MigrateImportRestoreResult HandleFirstLogin();

        /// <summary>
        /// Handle the process of login.
        /// </summary>
        /// <returns>Result of the process.</returns>
        LoginModeResult HandleLogin();

        /// <summary>
        /// Check if CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="silent">If true, method will not inform user of insertion or gwt defined status.</param>
        /// <returns>If True, CKey is inserted.</returns>
        bool IsCKeyInserted(CLIQAPIPDPort pdPort, bool silent = false);

        /// <summary>
        /// Check if Authentictaed CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>If True, CKey is correctly inserted.</returns>
        bool IsAuthenticatedCKeyInserted(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <returns>Result of CKey authentication process.</returns>
        CLIQAPICKeyAuthenticationResult AuthenticateCurrentCKey(CLIQAPIPDPort pdPort, bool forcePIN);

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <param name="allowLostOrBroken">If true, allow CKey to be sued even marked as lost or broken.</param>
        /// <param name="registerAuthentication">If true, PIN is registered for future authentications.</param>
        /// <returns>Result of CKey authentication process.</returns>
        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, bool allowLostOrBroken, bool registerAuthentication = true);

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <param name="kswid">Keyswitch ID</param>
        /// <returns>Result of CKey authentication process.</returns>
        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, ProtectedBytes kswid);

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>Result of CKey authentication process.</returns>
        CLIQAPICKeyAuthenticationResult AuthenticateApproverCKey(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Check if Master CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>If True, CKey is inserted.</returns>
        bool IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Check if Master CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>If True, CKey is inserted.</returns>
        bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Authenticate indirect for remarking functionality.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="showMessage">Defines if indirect process inform error message to the user. If False, caller shall inform any message needed.</param>
        /// <returns>Result of indirect authentication process.</returns>
        CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort, bool showMessage = true);

        /// <summary>
        /// Set all authentication data for login.
        /// </summary>
        /// <param name="systemNumber">MKS.</param>
        /// <param name="cKeyIdentity">Identity of Authenticated CKey.</param>
        void SetAuthenticationData(string systemNumber, CLIQAPIElementIdentity cKeyIdentity);
    }
}

namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Definition of the Password actions.
    /// </summary>
    public interface IPasswordActions
    {
        /// <summary>
        /// Shows the password dialog once with no check and returns whatever was entered, or null
        /// when the dialog left no parameter.
        /// </summary>
        ProtectedString GetPasswordForFullBackups();
    }
}

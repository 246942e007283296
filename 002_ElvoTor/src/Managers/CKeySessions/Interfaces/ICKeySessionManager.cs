namespace ElvoTor.Managers.CKeySessions.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Definition of the C-Key session Manager: keeps the PIN of the last C-Key authenticated so
    /// that later authentications of the session need not ask for it.
    /// </summary>
    public interface ICKeySessionManager : IManagerBase, IDisposable
    {
        /// <summary>
        /// Registers the PIN of a C-Key just authenticated.
        /// </summary>
        void RegisterAuthentication(ProtectedString pin);

        /// <summary>
        /// Forgets the PIN registered.
        /// </summary>
        void ClearAuthentication();

        /// <summary>
        /// Returns if the PIN registered may authenticate again, that is, if the idle time of the
        /// security settings has not passed since its last use.
        /// </summary>
        bool IsAllowedToAutomaticallyAuthenticate();

        /// <summary>
        /// Returns the PIN registered, or null.
        /// </summary>
        ProtectedString GetPINToAuthenticate();
    }
}

namespace ElvoTor.Managers.CKeySessions
{
    using System;
    using ElvoTor.Context;
    using ElvoTor.DataModel.SubModel.Configuration;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.CKeySessions.Interfaces;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Security;
    using ElvoTor.Utils.Settings;

    /// <summary>
    /// Keeps the PIN of the last C-Key authenticated for the session. Where the security settings
    /// force the PIN after an idle time, the PIN stops authenticating once that time has passed
    /// since its last use, and the program context is told so.
    /// </summary>
    public class CKeySessionManager : ManagerBase, ICKeySessionManager
    {
        #region Private Fields
        private ProtectedString _pin;
        private DateTime _lastUse;
        #endregion

        #region Public Methods
        /// <summary>
        /// Registers the PIN of a C-Key just authenticated; its idle time starts now.
        /// </summary>
        public void RegisterAuthentication(ProtectedString pin)
        {
            _pin = pin;
            _lastUse = DateTime.Now;
            ProgramContext.Current.Security.ForceCKeyPinBecauseIdle = false;
        }

        /// <summary>
        /// Forgets the PIN registered.
        /// </summary>
        public void ClearAuthentication()
        {
            _pin = null;
        }

        /// <summary>
        /// Returns if the PIN registered may authenticate again. Once the idle time has passed,
        /// it may not, and the program context forces the PIN until a new one is registered.
        /// </summary>
        public bool IsAllowedToAutomaticallyAuthenticate()
        {
            if (_pin == null)
            {
                return false;
            }

            ConfigurationSecuritySettings security = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.Security;

            if (security.ForceCKeyPinAfterIdle)
            {
                ConfigurationCKeyIdleTimeUtils idleTimeUtils = new ConfigurationCKeyIdleTimeUtils();
                TimeSpan idleTime = new TimeSpan(idleTimeUtils.ValueToCKeyIdleHours(security.IdleTime), idleTimeUtils.ValueToCKeyIdleMinutes(security.IdleTime), 0);

                if (DateTime.Now - _lastUse > idleTime)
                {
                    ProgramContext.Current.Security.ForceCKeyPinBecauseIdle = true;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the PIN registered, or null; its use restarts the idle time.
        /// </summary>
        public ProtectedString GetPINToAuthenticate()
        {
            if (_pin != null)
            {
                _lastUse = DateTime.Now;
            }

            return _pin;
        }
        #endregion
    }
}

/*
 * Holds application-wide state in one static instance reached through Current, grouped into
 * sub-contexts for authentication, system, UI, lockchart, validation, security, remote and demo
 * data. Each sub-context is created with the instance and exposed through a getter only, so
 * callers change its contents rather than replacing it. LoginMode and AppController are the only
 * settable values. Initialize shows the application in the taskbar and resets the login mode to
 * None. IsReadOnlyMode is derived from LoginMode, which the system key command changes temporarily
 * while it authenticates.
 */
using ElvoTor.AppFlow;
using ElvoTor.Types.Login;
using ElvoTor.Utils.Base;

namespace ElvoTor.Context
{
    public class ProgramContext : PropertyChangedNotifier
    {
        /// <summary>
        /// Created in the static field initializer, so every caller of Current gets the same
        /// instance.
        /// </summary>
        private static readonly ProgramContext _Current = new ProgramContext();

        private AppController _AppController;

        private LoginMode _LoginMode;

        private ProgramContextAuthentication _Authentication = new ProgramContextAuthentication();

        private ProgramContextSystem _System = new ProgramContextSystem();

        private ProgramContextUI _UI = new ProgramContextUI();

        private ProgramContextLockchart _Lockchart = new ProgramContextLockchart();

        private ProgramContextValidation _Validation = new ProgramContextValidation();

        private ProgramContextSecurity _Security = new ProgramContextSecurity();

        private ProgramContextRemote _Remote = new ProgramContextRemote();

        private ProgramContextDemo _Demo = new ProgramContextDemo();

        public ProgramContext()
        {
        }

        public void Dispose()
        {
        }

        public static ProgramContext Current
        {
            get
            {
                return _Current;
            }
        }

        public ProgramContextAuthentication Authentication
        {
            get
            {
                return _Authentication;
            }
        }

        public ProgramContextSystem System
        {
            get
            {
                return _System;
            }
        }

        public ProgramContextUI UI
        {
            get
            {
                return _UI;
            }
        }

        public ProgramContextDemo Demo
        {
            get
            {
                return _Demo;
            }
        }

        public ProgramContextLockchart Lockchart
        {
            get
            {
                return _Lockchart;
            }
        }

        public ProgramContextValidation Validation
        {
            get
            {
                return _Validation;
            }
        }

        public ProgramContextSecurity Security
        {
            get
            {
                return _Security;
            }
        }

        public ProgramContextRemote Remote
        {
            get
            {
                return _Remote;
            }
        }

        public LoginMode LoginMode
        {
            get
            {
                return _LoginMode;
            }

            // Stores the value without calling Changed, unlike the notifying setters in the UI,
            // system and lockchart contexts.
            set
            {
                _LoginMode = value;
            }
        }

        /// <summary>
        /// Checks if the program is currently in Read Only Mode.
        /// </summary>
        public bool IsReadOnlyMode
        {
            get
            {
                // Support and User both give true; any other mode gives false, for example CKey
                // after a system key login.
                if (LoginMode == LoginMode.Support)
                {
                    return true;
                }

                return LoginMode == LoginMode.User;
            }
        }

        public AppController AppController
        {
            get
            {
                return _AppController;
            }

            set
            {
                _AppController = value;
            }
        }

        /// <summary>
        /// Assigns ShowInTaskBar through its notifying setter, so listeners on the UI context see
        /// the change.
        /// </summary>
        public void Initialize()
        {
            UI.ShowInTaskBar = true;

            LoginMode = LoginMode.None;
        }
    }
}

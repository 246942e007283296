/*
 * Base class for job processors that gives subclasses shared managers and services through
 * protected properties. Each property resolves its service from ServiceLocator on first read and
 * caches it in a private field, so later reads reuse the same instance. CylinderUtils is the one
 * exception: it is constructed directly rather than resolved.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Holds no job logic itself. Subclasses such as JobProcessorAddKeyPermission read these
    /// properties whenever they need logging, text, dialogs, access data, events or the
    /// transceiver.
    /// </summary>
    public class JobProcessorBase
    {
        #region Private Variables

        /// <summary>
        /// Backing fields stay null until the matching property is first read. A service that
        /// resolves to null is looked up again on the next read.
        /// </summary>
        private ILogManager _logManager;
        private ILanguageManager _languageManager;
        private IMessageDialogManager _messageDialogManager;
        private IAccessesService _accessesService;
        private IEventActions _eventActions;
        private ICLIQAPITransceiver _cliqapiTransceiver;
        private CylinderUtils _cylinderUtils;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Every getter below follows the same pattern: check the field, resolve once, and return
        /// the cached value.
        /// </summary>
        protected ILogManager LogManager
        {
            get
            {
                if (_logManager == null)
                {
                    _logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return _logManager;
            }
        }

        protected ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _languageManager;
            }
        }

        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (_messageDialogManager == null)
                {
                    _messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return _messageDialogManager;
            }
        }

        protected IAccessesService AccessesService
        {
            get
            {
                if (_accessesService == null)
                {
                    _accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                }

                return _accessesService;
            }
        }

        /// <summary>
        /// Built with new instead of the locator, so each processor instance gets its own
        /// CylinderUtils.
        /// </summary>
        protected CylinderUtils CylinderUtils
        {
            get
            {
                if (_cylinderUtils == null)
                {
                    _cylinderUtils = new CylinderUtils();
                }

                return _cylinderUtils;
            }
        }

        protected IEventActions EventActions
        {
            get
            {
                if (_eventActions == null)
                {
                    _eventActions = ServiceLocator.Current.GetService<IEventActions>();
                }

                return _eventActions;
            }
        }

        /// <summary>
        /// The property carries the interface's name, so subclass code that writes
        /// ICLIQAPITransceiver.GetGroup calls this cached instance and not a static member.
        /// </summary>
        protected ICLIQAPITransceiver ICLIQAPITransceiver
        {
            get
            {
                if (_cliqapiTransceiver == null)
                {
                    _cliqapiTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
                }

                return _cliqapiTransceiver;
            }
        }

        #endregion
    }
}

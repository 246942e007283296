/*
 * Base class that gives derived API parts a transceiver and a log manager. Each is fetched from
 * ServiceLocator.Current the first time its property is read, then cached in a field.
 */
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi.Parts.Base
{
    public class CLIQAPIBase
    {
        private ICLIQAPITransceiver _transceiver;
        private ILogManager _logManager;

        /// <summary>
        /// 通信用クラスのプロパティ
        /// </summary>
        protected ICLIQAPITransceiver Transceiver
        {
            get
            {
                // If the locator returns null, the field stays null and the next read asks again;
                // ServiceLocator.Current must be ready before the first read.
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
                }

                return _transceiver;
            }
        }

        /// <summary>
        /// ログクラスのプロパティ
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
    }
}

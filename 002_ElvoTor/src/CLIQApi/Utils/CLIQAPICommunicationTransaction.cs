using System;
using System.Threading.Tasks;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Used to know if there is any communication transaction taking place
    /// </summary>
    public class CLIQAPICommunicationTransaction : IDisposable
    {
        #region Constructor and destructor

        public CLIQAPICommunicationTransaction()
        {
            // The constructor waits in 100 ms steps until no other transaction is marked, then
            // claims the flag. The check and the set are done together under the lock.
            while (true)
            {
                lock (_syncLockObj)
                {
                    if (!_inTransaction)
                    {
                        _inTransaction = true;
                        break;
                    }
                }

                Task.Delay(100).Wait();
            }
        }
        
        public void Dispose()
        {
            // Disposing the instance, or finalizing it if Dispose is not called, releases the flag
            // for waiting callers.
            InTransaction = false;
            GC.SuppressFinalize(this);
        }

        ~CLIQAPICommunicationTransaction()
        {
            InTransaction = false;
        }

        #endregion

        #region Public static members

        public static bool InTransaction
        {
            get
            {
                return _inTransaction;
            }
            set
            {
                lock(_syncLockObj)
                    _inTransaction = value;
            }
        }

        #endregion

        #region Private static members

        /// <summary>
        /// Used to mark that there is a transaction taking place
        /// </summary>
        private static bool _inTransaction = false;

        /// <summary>
        /// Object lock
        /// </summary>
        private static object _syncLockObj = new object();

        #endregion
    }
}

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
            // claims the flag. The check and the set are separate steps, not one atomic operation.
            while (InTransaction)
            {
                Task.Delay(100).Wait();
            }

            InTransaction = true;
        }
        
        public void Dispose()
        {
            // Disposing the instance, or finalizing it if Dispose is not called, releases the flag
            // for waiting callers.
            InTransaction = false;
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

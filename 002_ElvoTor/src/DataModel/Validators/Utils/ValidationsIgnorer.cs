using System;

namespace ElvoTor.DataModel.Validators.Utils
{
    /// <summary>
    /// While an instance is alive (a using block), validators report every value as valid, so
    /// stored data loads and bindings refresh without validation errors. Blocks may nest.
    /// </summary>
    public class ValidationsIgnorer : IDisposable
    {
        [ThreadStatic]
        private static int _activeCount;

        private bool _disposed;

        public ValidationsIgnorer()
        {
            _activeCount++;
        }

        /// <summary>
        /// True while at least one ValidationsIgnorer is alive on this thread.
        /// </summary>
        public static bool Active
        {
            get { return _activeCount > 0; }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _activeCount--;
        }
    }
}

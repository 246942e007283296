using System;

namespace ElvoTor.Utils.MemoryManagement
{
    /// <summary>
    /// This class frees the memory that closed views leave behind.
    /// </summary>
    public class MemoryManagement
    {
        #region Public Methods

        /// <summary>
        /// This method collects the unreferenced objects, runs their finalizers and collects again.
        /// </summary>
        public void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        #endregion
    }
}

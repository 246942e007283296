/*
 * Signals that a cylinder import hit the per-system maximum. The constructors only forward to the
 * cylinders base exception, and the one change is the language key used for user text.
 */
using ElvoTor.CustomExceptions.Cylinders.Base;
using System;

namespace ElvoTor.CustomExceptions.Cylinders
{
    /// <summary>
    /// Cylinders importing maximum per system reached exception.
    /// </summary>
    public class CylindersImportingMaximumPerSystemReachedException : CylindersBaseException
    {
        public CylindersImportingMaximumPerSystemReachedException()
            : base()
        { }

        public CylindersImportingMaximumPerSystemReachedException(Exception innerException)
            : base(innerException)
        { }

        public CylindersImportingMaximumPerSystemReachedException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Swaps the base cylinders text for a key tied to the import limit, looked up through the
        /// inherited LanguageManager indexer.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["CYLINDERS_IMPORT_MAXIMUM_CYLINDERS_PER_SYSTEM_REACHED"];
        }

        #endregion
    }
}

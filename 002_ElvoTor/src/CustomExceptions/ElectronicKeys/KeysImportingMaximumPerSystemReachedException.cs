/*
 * Signals that a key import hit the per-system maximum. It keeps every behaviour of the electronic
 * keys base exception and only replaces the key used for user text.
 */
using ElvoTor.CustomExceptions.ElectronicKeys.Base;
using System;

namespace ElvoTor.CustomExceptions.ElectronicKeys
{
    /// <summary>
    /// Keys importing maximum per system reached exception.
    /// </summary>
    public class KeysImportingMaximumPerSystemReachedException : ElectronicKeysBaseException
    {
        public KeysImportingMaximumPerSystemReachedException()
            : base()
        { }

        public KeysImportingMaximumPerSystemReachedException(Exception innerException)
            : base(innerException)
        { }

        public KeysImportingMaximumPerSystemReachedException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Overrides the general keys message from the base, so the user sees text about the limit.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["KEY_IMPORT_MAXIMUM_KEYS_PER_SYSTEM_REACHED"];
        }

        #endregion
    }
}

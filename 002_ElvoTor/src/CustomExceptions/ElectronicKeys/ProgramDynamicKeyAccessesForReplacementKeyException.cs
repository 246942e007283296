/*
 * Electronic key exception with no data of its own; the constructors pass their arguments
 * unchanged to the base, and only the user text differs.
 */
using ElvoTor.CustomExceptions.ElectronicKeys.Base;
using System;

namespace ElvoTor.CustomExceptions.ElectronicKeys
{
    /// <summary>
    /// Program Dynamic Key Accesses For Replacement Key exception.
    /// </summary>
    public class ProgramDynamicKeyAccessesForReplacementKeyException : ElectronicKeysBaseException
    {
        public ProgramDynamicKeyAccessesForReplacementKeyException()
            : base()
        { }

        public ProgramDynamicKeyAccessesForReplacementKeyException(Exception innerException)
            : base(innerException)
        { }

        public ProgramDynamicKeyAccessesForReplacementKeyException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Uses its own language key instead of the general keys message from
        /// ElectronicKeysBaseException, so code that catches the base type still shows this
        /// specific text.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["ELECTRONIC_KEYS_PROGRAM_DYNAMIC_KEY_ACCESSES_FOR_REPLACEMENT_KEY"];
        }

        #endregion
    }
}

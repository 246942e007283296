/*
 * Common base for CKey exceptions, derived from CustomException. The first two constructors pass
 * an empty message, and the parameterless one also a null inner exception. ToUserText gives a
 * generic localized fallback that subclasses replace with more specific text.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Ckeys.Base
{
    public class CKeysBaseException : CustomException
    {
        public CKeysBaseException() : base("", null)
        {
        }

        public CKeysBaseException(Exception innerException) : base("", innerException)
        {
        }

        public CKeysBaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public override String ToUserText()
        {
            return LanguageManager["Unexpected error with Ckeys"];
        }
    }
}

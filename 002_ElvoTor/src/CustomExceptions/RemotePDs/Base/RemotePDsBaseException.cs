/*
 * Common base for remote PD exceptions, derived from CustomException. The first two constructors
 * pass an empty message, and the parameterless one also a null inner exception. ToUserText gives a
 * generic localized fallback that subclasses replace with more specific text.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.RemotePDs.Base
{
    public class RemotePDsBaseException : CustomException
    {
        public RemotePDsBaseException() : base("", null)
        {
        }

        public RemotePDsBaseException(Exception innerException) : base("", innerException)
        {
        }

        public RemotePDsBaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public override String ToUserText()
        {
            return LanguageManager["Unexpected error with Remote PDs"];
        }
    }
}

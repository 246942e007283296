/*
 * Reports an access import that met a key type it does not accept, and keeps that KeyType value.
 * Each of the three constructors stores the value and differs only in the base constructor it
 * chains to, so the message may be empty and the inner exception null. ToString adds the key type
 * to the diagnostic dump, while ToUserText returns one fixed localized line.
 */
using ElvoTor.CustomExceptions.Accesses.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Accesses
{
    public class AccessesImportingInvalidKeyTypeException: AccessesBaseException
    {
        public short KeyType { get; private set; }

        public AccessesImportingInvalidKeyTypeException(short keyType) : base()
        {
            KeyType = keyType;
        }

        public AccessesImportingInvalidKeyTypeException(short keyType, Exception innerException) : base(innerException)
        {
            KeyType = keyType;
        }

        public AccessesImportingInvalidKeyTypeException(short keyType, string message, Exception innerException) : base(message, innerException)
        {
            KeyType = keyType;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // A KeyType of 3 adds the text KeyType:3 to the dump.
            eData.AddCustomData("KeyType:" + KeyType.ToString());
            return eData.ToString();
        }

        public override String ToUserText()
        {
            return LanguageManager["Access group contains CKey types"];
        }
    }
}

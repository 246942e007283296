/*
 * Reports a cylinder entry that failed validation during import, keeping the cylinder ID, the
 * field name and the raw value as strings. The three constructors store the same trio and differ
 * only in the base constructor they chain to. ToString adds the trio to an ExceptionData dump for
 * logs, while ToUserText shows only a fixed localized line.
 */
using ElvoTor.CustomExceptions.Cylinders.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Cylinders
{
    public class CylindersImportingInvalidDataException : CylindersBaseException
    {
        public String CylinderID { get; private set; }
        public String Field { get; private set; }
        public String Value { get; private set; }

        public CylindersImportingInvalidDataException(String cylinderID, String field, String value) : base()
        {
            CylinderID = cylinderID;
            Field = field;
            Value = value;
        }

        public CylindersImportingInvalidDataException(String cylinderID, String field, String value, Exception innerException) : base(innerException)
        {
            CylinderID = cylinderID;
            Field = field;
            Value = value;
        }

        public CylindersImportingInvalidDataException(String cylinderID, String field, String value, string message, Exception innerException) : base(message, innerException)
        {
            CylinderID = cylinderID;
            Field = field;
            Value = value;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // Values are concatenated as given; a field Type with value X adds Field:Type and
            // Value:X, and a null value adds Value: alone.
            eData.AddCustomData("CylinderID:" + CylinderID);
            eData.AddCustomData("Field:" + Field);
            eData.AddCustomData("Value:" + Value);
            return eData.ToString();
        }

        public override String ToUserText()
        {
            // The user sees no ID, field or value here; those details reach only the ToString
            // dump.
            return LanguageManager["Cylinderid on line has invalid value"];
        }
    }
}

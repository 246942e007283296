/*
 * Reports that an element lacks the firmware it needs, recording the element type, element ID,
 * field and value. Its one constructor takes no message or inner exception, so the base is built
 * from its parameterless constructor. ToString puts the four values in the technical text, while
 * ToUserText shows a fixed message without them.
 */
using ElvoTor.CustomExceptions.Firmwares.Base;
using ElvoTor.Utils;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.Firmwares
{
    /// <summary>
    /// Missing Firmware exception.
    /// </summary>
    public class FirmwaresMissingFirmwareException : FirmwaresBaseException
    {
        public FirmwaresMissingFirmwareException(string elementType, string elementID, string field, string value)
            : base()
        {
            ElementType = elementType;
            ElementID = elementID;
            Field = field;
            Value = value;
        }

        #region Properties

        public string ElementType { get; private set; }

        public string ElementID { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts from an ExceptionData built from this exception and adds four labelled entries; a
        /// null value leaves just its label.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_ELEMENT_TYPE + ElementType);
            exceptionToString.AddCustomData(Constants.EXCEPTION_ELEMENT_ID + ElementID);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["FIRMWARES_MISSING_FIRMWARE_FOR_ELEMENT_EXCEPTION"];
        }

        #endregion
    }
}

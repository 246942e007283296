/*
 * Defines two exceptions for importing remote PDs, both derived from RemotePDsBaseException. One
 * signals that the per-system limit was reached and carries no data. The other keeps the ID, field
 * and raw value of a rejected entry, as strings, and adds them to the ExceptionData dump in
 * ToString. Both classes return a fixed localized line from ToUserText.
 */
using ElvoTor.CustomExceptions.RemotePDs.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.RemotePDs
{
    /// <summary>
    /// Holds no count or limit, so the caller must log the numbers if they are needed; ToString is
    /// the inherited one.
    /// </summary>
    public class RemotePDsImportingMaximumPerSystemReachedException : RemotePDsBaseException
    {
        public RemotePDsImportingMaximumPerSystemReachedException() : base()
        {

        }

        public RemotePDsImportingMaximumPerSystemReachedException(Exception innerException) : base(innerException)
        {

        }

        public RemotePDsImportingMaximumPerSystemReachedException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override String ToUserText()
        {
            return LanguageManager["You have reached the maximum number of remote PDs allowed in your remote PDs schedule"];
        }
    }

    /// <summary>
    /// Mirrors the CKey and cylinder invalid-data exceptions: each of the three constructors stores
    /// the same trio of strings.
    /// </summary>
    public class RemotePDsImportingInvalidDataException : RemotePDsBaseException
    {
        public String RemotePDID { get; private set; }
        public String Field { get; private set; }
        public String Value { get; private set; }

        public RemotePDsImportingInvalidDataException(String remotePDID, String field, String value) : base()
        {
            RemotePDID = remotePDID;
            Field = field;
            Value = value;
        }

        public RemotePDsImportingInvalidDataException(String remotePDID, String field, String value, Exception innerException) : base(innerException)
        {
            RemotePDID = remotePDID;
            Field = field;
            Value = value;
        }

        public RemotePDsImportingInvalidDataException(String remotePDID, String field, String value, string message, Exception innerException) : base(message, innerException)
        {
            RemotePDID = remotePDID;
            Field = field;
            Value = value;
        }

        public override String ToString()
        {
            ExceptionData eData = new ExceptionData(this);
            // With a remote PD ID of 12, the dump gains RemotePDID:12 and then the Field and Value
            // lines, in that order.
            eData.AddCustomData("RemotePDID:" + RemotePDID);
            eData.AddCustomData("Field:" + Field);
            eData.AddCustomData("Value:" + Value);
            return eData.ToString();
        }

        public override String ToUserText()
        {
            return LanguageManager["Remote PD on line has invalid value"];
        }
    }
}

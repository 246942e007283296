/*
 * Exception for an invalid serial port number or speed, keeping both values so they can appear in
 * logs. Every constructor requires them, and they are read-only from outside. ToUserText gives one
 * localised message for either cause, while ToString adds the two values as custom lines to the
 * standard exception data.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using System;
using ElvoTor.Utils.Exceptions;


namespace ElvoTor.CLIQApi.Exceptions.Communication
{
    public class CLIQAPICommunicationComPortOrSpeedNotValidException : CLIQAPIBaseException
    {

        public CLIQAPICommunicationComPortOrSpeedNotValidException(int comPort, int comSpeed)
            : base(string.Empty, null)
        {
            ComPort = comPort;
            ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortOrSpeedNotValidException(int comPort, int comSpeed, Exception innerException)
            : base(string.Empty, innerException)
        {
            ComPort = comPort;
            ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortOrSpeedNotValidException(int comPort, int comSpeed, string message, Exception innerException)
            : base(message, innerException)
        {
            ComPort = comPort;
            ComSpeed = comSpeed;
        }

        public int ComPort { get; private set; }

        public int ComSpeed { get; private set; }

        public override string ToUserText()
        {
            return LanguageManager["CLIQAPI_ComPortSpeed_Error_Message"];
        }

        /// <summary>
        /// The values appear as "ComPort: n" and "ComSpeed: n", formatted with int.ToString.
        /// </summary>
        public override string ToString()
        {
            ExceptionData data = new ExceptionData(this);
            data.AddCustomData("ComPort: " + ComPort.ToString());
            data.AddCustomData("ComSpeed: " + ComSpeed.ToString());
            return data.ToString();
        }

    }

}

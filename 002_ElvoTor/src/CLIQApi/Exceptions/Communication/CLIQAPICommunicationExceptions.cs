/*
 * Defines two exception types for failures on a COM port link: one for a port that cannot be used,
 * which carries the requested port number and speed, and one for a send that timed out. Both
 * derive from CLIQAPIBaseException and override ToUserText to return the LanguageManager entry for
 * a fixed resource key. The first also overrides ToString, so logged text includes its port
 * settings.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.Managers.Logs.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Communication
{
    /// <summary>
    /// Signature系API通信、COMポートの使用が認められていない場合の例外
    /// </summary>
    public class CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException : CLIQAPIBaseException
    {
        #region プロパティ

        public int ComPort { get; private set; }

        public int ComSpeed { get; private set; }

        #endregion

        #region ctor

        /// <summary>
        /// Each constructor stores the port number and speed as given, with no range check; this
        /// overload passes an empty string as the base message.
        /// </summary>
        public CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(int comPort, int comSpeed) : base("")
        {
            ComPort = comPort;
            ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(int comPort, int comSpeed, Exception innerException) : base("", innerException)
        {
            ComPort = comPort;
            ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(int comPort, int comSpeed, string message, Exception innerException) : base(message, innerException)
        {
            ComPort = comPort;
            ComSpeed = comSpeed;
        }

        #endregion

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_COMMUNICATION_COM_PORT_NOT_AUTHORIZED_OR_ALREADY_IN_USE"];
        }

        public override string ToString()
        {
            // Builds the report from ExceptionData for this exception, then appends one custom
            // line per setting; constructed with 3 and 9600, it adds "ComPort : 3" and "ComSpeed :
            // 9600".
            var data = new ExceptionData(this);

            data.AddCustomData($"ComPort : {ComPort.ToString()}");
            data.AddCustomData($"ComSpeed : {ComSpeed.ToString()}");

            return data.ToString();
        }
    }

    /// <summary>
    /// Signature系API通信、COMポート送信タイムアウト例外
    /// </summary>
    public class CLIQAPICommunicationComPortSendTimeOutException : CLIQAPIBaseException
    {
        public CLIQAPICommunicationComPortSendTimeOutException() : base("") { }

        public CLIQAPICommunicationComPortSendTimeOutException(Exception innerException) : base("", innerException) { }

        public CLIQAPICommunicationComPortSendTimeOutException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_COMMUNICATION_SEND_DATA_FAIL"];
        }
    }
}

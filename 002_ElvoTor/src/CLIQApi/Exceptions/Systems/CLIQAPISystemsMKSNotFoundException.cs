/*
 * Defines an exception for an MKS value that finds no match, and keeps that value so it appears in
 * the logged report. ToUserText returns a fixed LanguageManager entry and does not include the
 * value.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Systems
{
    /// <summary>
    /// Signature系API通信、Systems系MKS該当無し例外
    /// </summary>
    public class CLIQAPISystemsMKSNotFoundException : CLIQAPIBaseException
    {
        #region プロパティ

        public string MKS { get; private set; }

        #endregion

        #region ctor

        public CLIQAPISystemsMKSNotFoundException(string mks) : base("")
        {
            MKS = mks;
        }

        public CLIQAPISystemsMKSNotFoundException(string mks, Exception innerException) : base("", innerException)
        {
            MKS = mks;
        }

        public CLIQAPISystemsMKSNotFoundException(string mks, string message, Exception innerException) : base(message, innerException)
        {
            MKS = mks;
        }

        #endregion

        #region publicメソッド

        public override string ToString()
        {
            // The report comes from ExceptionData for this exception, plus one line made of "MKS :
            // " and the value; a null MKS leaves nothing after the colon.
            var data = new ExceptionData(this);

            data.AddCustomData($"MKS : {MKS}");
            
            return data.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_SYSTEMS_MK_SYSTEM_NOT_AVAILABLE_ON_CKEY"];
        }

        #endregion
    }
}

using System;
using ElvoTor.CLIQApi.Types;
using System.Security.Cryptography;

namespace ElvoTor.CLIQApi.Utils
{
	/// <summary>
	/// Tools for authentication data generation
	/// </summary>
	public class CLIQAPIAuthenticationDataManager
    {
        #region Public interface

        /// <summary>
        /// Constructor
        /// </summary>
        public CLIQAPIAuthenticationDataManager()
        {
        }

        /// <summary>
        /// Generates the authentication data
        /// </summary>
        /// <param name="aaCompany">Aa Company monitoring the request</param>
        /// <param name="mks">IPR Mkey</param>
        /// <param name="fCode">Function code of the request</param>
        /// <param name="group">Group number</param>
        /// <param name="uid">User identifier id</param>
        /// <param name="randomNumber1"></param>
        /// <param name="reqPresDateTime">PC Date and time of the request</param>
        /// <returns></returns>
        public byte[] GenerateAuthenticationData(CLIQAPIAACompany aaCompany, string mks, CLIQAPIFCode fCode, int group, int uid,
                                                          byte[] randomNumber1, DateTime reqPresDateTime)
        {
            return null;
        }
        #endregion

    }
}

/*
 * Carries the ID and name of the acting user, which each audit-log message takes in its
 * constructor. ToString turns the pair into a short tagged text block.
 */
using System;
using System.Text;

/******************************
 * ElvoTor.Managers.Logs.LogBusinessDataModel
 * Class: LogBusinessUserInformation
 * 
 * Description: LogBusinessUserInformation.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    /// <summary>
    /// LogBusinessUserInformation
    /// </summary>
    public class LogBusinessUserInformation
    {
        #region ATTIBUTES

        /// <summary>
        /// Backing fields with no checks: any int and any name, null included, are kept as given.
        /// </summary>
        private int _userID;

        private string _userName;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// LogBusinessUserInformation
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userName"></param>
        public LogBusinessUserInformation(int userID, string userName)
        {
            // Assigned through the properties, so the constructor and later setters store values
            // the same way.
            UserID = userID;

            UserName = userName;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// UserID
        /// </summary>
        public int UserID
        {
            get
            {
                return _userID;
            }

            set
            {
                _userID = value;
            }
        }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                _userName = value;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            // For UserID 5 and UserName 'admin' the result is '<UserInformation>', a line break, '
            // UserID:5,  UserName:admin, ' and a final line break. A null name leaves ' UserName:,
            // '. No closing tag is written.
            StringBuilder resultStr = new StringBuilder();

            resultStr.Append("<UserInformation>");

            resultStr.Append(Environment.NewLine);

            resultStr.Append(" UserID:");

            resultStr.Append(UserID + ", ");

            resultStr.Append(" UserName:");

            resultStr.Append(UserName + ", ");

            resultStr.Append(Environment.NewLine);

            return resultStr.ToString();
        }

        #endregion
    }
}

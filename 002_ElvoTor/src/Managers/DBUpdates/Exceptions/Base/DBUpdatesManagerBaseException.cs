/*
 * Root of the update manager's exceptions. Like the check and create subclasses, it shows users
 * the localized text under the key exc_database_manager_preparing_database.
 */
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.DBUpdates.Exceptions.Base
{
    public class DBUpdatesManagerBaseException : CustomException
    {
        /// <summary>
        /// The first two constructors pass an empty message; only the third passes one through.
        /// </summary>
        public DBUpdatesManagerBaseException():base(string.Empty, null)
        {
        }

        public DBUpdatesManagerBaseException(Exception innerException):base(string.Empty, innerException)
        {
        }

        public DBUpdatesManagerBaseException(string message, Exception innerException):base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return  LanguageManager["exc_database_manager_preparing_database"];
        }
    }
}

/*
 * Raised by LoadDBUpdatesInformation for any failure while finding pending updates, including the
 * highest-applied lookup and the assembly load.
 */
using System;
using ElvoTor.Managers.DBUpdates.Exceptions.Base;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerLoadingPendingDBUpdatesException : DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerLoadingPendingDBUpdatesException() : base(string.Empty, null)
        {
        }
        
        public DBUpdatesManagerLoadingPendingDBUpdatesException(Exception innerException): base(string.Empty, innerException)
        {
        }
        
        public DBUpdatesManagerLoadingPendingDBUpdatesException(string message, Exception innerException): base(message, innerException)
        {
        }

        public override string ToUserText() 
        {
            // Unlike the check and create exceptions, this one shows the
            // exc_database_manager_not_create_database text.
            return LanguageManager["exc_database_manager_not_create_database"];
        }
    }
}

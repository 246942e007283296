/*
 * Raised by CheckInfrastructure when testing for the DB updates table fails. The original error is
 * kept as the inner exception, and users see the general preparing-database text.
 */
using System;
using ElvoTor.Managers.DBUpdates.Exceptions.Base;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerCheckInfrastructureException : DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerCheckInfrastructureException() : base(string.Empty, null)
        {
        }
        
        /// <summary>
        /// The overload that the manager calls, with an empty message and the caught error.
        /// </summary>
        public DBUpdatesManagerCheckInfrastructureException(Exception innerException) : base(string.Empty, innerException)
        {
        }
        
        public DBUpdatesManagerCheckInfrastructureException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            return LanguageManager["exc_database_manager_preparing_database"];
        }
    }
}

/*
 * Raised by GenerateInfrastructure when creating the DB updates infrastructure fails. The cause is
 * kept as the inner exception, and users see the same preparing-database text as the base class
 * shows.
 */
using System;
using ElvoTor.Managers.DBUpdates.Exceptions.Base;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerCreateInfrastructureException: DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerCreateInfrastructureException() : base(string.Empty, null)
        {
        }
        
        /// <summary>
        /// The overload that the manager calls, with an empty message.
        /// </summary>
        public DBUpdatesManagerCreateInfrastructureException(Exception innerException): base(string.Empty, innerException)
        {
        }
        
        public DBUpdatesManagerCreateInfrastructureException(string message, Exception innerException): base(message, innerException)
        {
        }

        public override string ToUserText()
        {
           return LanguageManager["exc_database_manager_preparing_database"];
        }
    }
}

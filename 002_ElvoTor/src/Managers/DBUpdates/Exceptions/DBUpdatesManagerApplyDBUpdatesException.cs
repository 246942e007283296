/*
 * Wraps a failure raised while applying updates and keeps the ID of the update that was running
 * when it happened, as ApplyDBUpdates passes it in.
 */
using System;
using ElvoTor.Managers.DBUpdates.Exceptions.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerApplyDBUpdatesException : DBUpdatesManagerBaseException
    {
        public DBUpdatesManagerApplyDBUpdatesException(int dbUpdate):
            base(string.Empty, null)
        {
            DBUpdate = dbUpdate;
        }

        public DBUpdatesManagerApplyDBUpdatesException(int dbUpdate, Exception innerException):
            base(string.Empty, innerException)
        {
            DBUpdate = dbUpdate;
        }

        public DBUpdatesManagerApplyDBUpdatesException(int dbUpdate, string message, Exception innerException):
            base(message, innerException)
        {
            DBUpdate = dbUpdate;
        }

        /// <summary>
        /// Holds 0 when the failure came before any update started.
        /// </summary>
        public int DBUpdate { get; private set; }

        public override string ToString()
        {
            ExceptionData exData = new ExceptionData(this);
            // The ID is added to the exception data as text, for example "196".
            exData.AddCustomData($"{DBUpdate}");
            return exData.ToString();
        }
        
        public override string ToUserText() 
        {
            // The localized text is used as a format string with the ID as argument 0, so the user
            // message can name the update that failed.
            return string.Format(LanguageManager["exc_database_manager_preparing_database_update"], DBUpdate); 
        }
    }
}

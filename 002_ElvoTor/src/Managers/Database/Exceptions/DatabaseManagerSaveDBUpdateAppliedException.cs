using ElvoTor.Managers.Database.Exceptions.Base;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when a DB update cannot be saved as applied.
    /// </summary>
    public class DatabaseManagerSaveDBUpdateAppliedException : DatabaseManagerBaseException
    {
        /// <summary>
        /// DB update id.
        /// </summary>
        public int DBUpdate { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dbUpdate">DB update id</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerSaveDBUpdateAppliedException(int dbUpdate, Exception innerException) : base(String.Empty, innerException)
        {
            DBUpdate = dbUpdate;
        }

        /// <summary>
        /// Returns exception text localized and intended for displaying to user.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            return string.Format(LanguageManager["Managers_DatabaseManager_SaveDBUpdateAppliedException"], DBUpdate);
        }
    }
}

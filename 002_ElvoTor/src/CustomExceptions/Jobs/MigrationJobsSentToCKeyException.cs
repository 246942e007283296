/*
 * Job exception with no data and only a parameterless constructor, so it never carries a message
 * or an inner exception; it differs from the base only in its user text key.
 */
using ElvoTor.CustomExceptions.Jobs.Base;

namespace ElvoTor.CustomExceptions.Jobs
{
    /// <summary>
    /// Migration jobs sent to C-Key exception.
    /// </summary>
    public class MigrationJobsSentToCKeyException : JobsBaseException
    {
        public MigrationJobsSentToCKeyException()
            : base()
        { }

        #region Public Methods

        public override string ToUserText()
        {
            return LanguageManager["MIGRATION_JOB_SENT_EXCEPTION"];
        }

        #endregion
    }
}

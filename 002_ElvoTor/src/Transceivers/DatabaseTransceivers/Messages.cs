/*
 * Holds fixed English error texts for creating, updating and deleting columns. They are grouped in
 * the nested Columns class, so callers refer to them as Messages.Columns followed by the constant
 * name.
 */
namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Error messages of the database transceivers.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Create and update each have a plain failure text and an unexpected-error text. Deletion
        /// has only unexpected-error texts, one for the user's columns and one for the system's.
        /// </summary>
        public static class Columns
        {
            public const string CreateColumns_Error = "The columns could not be created.";
            public const string CreateColumns_UnexpectedError = "An unexpected error occurred while creating the columns.";
            public const string UpdateColumns_Error = "The columns could not be updated.";
            public const string UpdateColumns_UnexpectedError = "An unexpected error occurred while updating the columns.";
            public const string DeleteColumnByUser_UnexpectedError = "An unexpected error occurred while deleting the columns of the user.";
            public const string DeleteColumnBySystem_UnexpectedError = "An unexpected error occurred while deleting the columns of the system.";
        }
    }
}

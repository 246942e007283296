/*
 * Keeps language keys for cylinder and audit trail texts as string constants, each equal to its
 * own name. The two General_ keys come first and are followed by the Message_ keys in alphabetical
 * order. Because these are const values, they are compiled into every caller, so a changed value
 * only takes effect once those callers are rebuilt.
 */
namespace ElvoTor.Types
{
    /// <summary>
    /// Language keys of the cylinder texts.
    /// </summary>
    public static class LanguageKeyDefinitions
    {
        public const string General_AuditTrail = "General_AuditTrail";
        public const string General_Cylinder = "General_Cylinder";
        public const string Message_AuditTrailExportToFile = "Message_AuditTrailExportToFile";
        public const string Message_AuditTrailJobCreated = "Message_AuditTrailJobCreated";
        public const string Message_CylinderNotInProgrammableState = "Message_CylinderNotInProgrammableState";
        public const string Message_CylinderProgramError = "Message_CylinderProgramError";
        public const string Message_CylinderProgramNotAllowed = "Message_CylinderProgramNotAllowed";
        public const string Message_CylindersAuditTrailNotEnabled = "Message_CylindersAuditTrailNotEnabled";
        public const string Message_RunningJobFound = "Message_RunningJobFound";
        public const string Message_SameElementInsertionFailed = "Message_SameElementInsertionFailed";
        public const string Message_SelectedCKeyNotAllowed = "Message_SelectedCKeyNotAllowed";
        public const string Message_WaitForInsertApproverCKey = "Message_WaitForInsertApproverCKey";
    }
}

/*
 * Each constant holds the same text as its name, giving the message keys as compile-time strings;
 * renaming a constant leaves its key unchanged unless its string is edited too.
 */
namespace ElvoTor.Types
{
    /// <summary>
    /// Language keys of the cylinder list messages.
    /// </summary>
    public static class Enums
    {
        public const string MSG_CKEY_RELEVANT_KEY_NOT_OK = "MSG_CKEY_RELEVANT_KEY_NOT_OK";
        public const string MSG_NOI_LOCKINGSYSTEM_NOTMANAGEDDOCS = "MSG_NOI_LOCKINGSYSTEM_NOTMANAGEDDOCS";
        public const string MSG_REMAKING_CYLINDER_POSITIONS_DONE = "MSG_REMAKING_CYLINDER_POSITIONS_DONE";
        public const string MSG_FIXING_CYLINDER_EXTERNAL_IDS_DONE = "MSG_FIXING_CYLINDER_EXTERNAL_IDS_DONE";
    }
}

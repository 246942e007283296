/*
 * Names the language keys for messages about creating and deleting key groups, reading their
 * cylinder accesses and deleting key lines. Each constant's value repeats its own name, so the key
 * passed to a lookup reads the same as the constant used in code.
 */
namespace ElvoTor.Resources
{
    /// <summary>
    /// Language keys of the key group and key line actions.
    /// </summary>
    public static class KnownLanguageResourcesIDs
    {
        public const string KeyGroup_Creation_Failed = "KeyGroup_Creation_Failed";
        public const string KeyGroup_Creation_Ok = "KeyGroup_Creation_Ok";
        public const string KeyGroup_Delete_Confirmation = "KeyGroup_Delete_Confirmation";
        public const string KeyGroup_Deleting_Failed = "KeyGroup_Deleting_Failed";
        public const string KeyGroup_Deleting_Ok = "KeyGroup_Deleting_Ok";
        public const string KeyGroup_GetCylinderAccesses_Failed = "KeyGroup_GetCylinderAccesses_Failed";
        public const string KeyLine_Deleting_HasMechanicalKeys = "KeyLine_Deleting_HasMechanicalKeys";
    }
}

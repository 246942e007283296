/*
 * Each constant holds the same text as its own name, giving these keys as compile-time strings;
 * renaming a constant leaves its key unchanged unless the string is edited too.
 */
namespace ElvoTor.Types
{
    /// <summary>
    /// Language keys of the cylinder list repairs and deletion.
    /// </summary>
    public static class CLIQResources
    {
        public const string Title = "Title";
        public const string P_FixingCylinders = "P_FixingCylinders";
        public const string P_FixingCylinderExternalIDs = "P_FixingCylinderExternalIDs";
        public const string E_FixCylindersError = "E_FixCylindersError";
        public const string E_FixCylinderExternalIDsError = "E_FixCylinderExternalIDsError";
        public const string E_DeleteCylinder = "E_DeleteCylinder";
    }
}

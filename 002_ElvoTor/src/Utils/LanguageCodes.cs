/*
 * Holds the text keys for the lockchart's access captions and messages. Each value is exactly its
 * constant's name, spelling included, so the texts must be stored under that same spelling.
 */
namespace ElvoTor.Utils
{
    /// <summary>
    /// Language keys of the lockchart's access messages.
    /// </summary>
    public static class LanguageCodes
    {
        public const string CylinderNotProgrammedSingle_Caption = "CylinderNotProgrammedSingle_Caption";
        public const string CylinderNotProgrammedDouble_Caption = "CylinderNotProgrammedDouble_Caption";
        public const string ElectronicKyeNotProgrammed_Caption = "ElectronicKyeNotProgrammed_Caption";
        public const string KeyGroupNotProgrammed_Caption = "KeyGroupNotProgrammed_Caption";
        public const string ElectronicKeyInUseForJobs_Message = "ElectronicKeyInUseForJobs_Message";
        public const string CurrentCKeyOFF_Message = "CurrentCKeyOFF_Message";
    }
}

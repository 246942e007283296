/*
 * String constants used as language keys for backup, license, system-number and support texts.
 * Each value repeats its constant's name exactly, so code can refer to a key through the constant
 * instead of a literal.
 */
namespace ElvoTor.Managers.Translations
{
    /// <summary>
    /// Language keys of the backup texts.
    /// </summary>
    public static class TDefaultValues
    {
        /// <summary>
        /// The key is the value, not the constant's name: renaming a constant while keeping its
        /// value still looks up the same text, but changing the value changes the lookup.
        /// </summary>
        public const string BACKUPEXPORTERROR = "BACKUPEXPORTERROR";
        public const string BACKUPEXPORTSUCCESS = "BACKUPEXPORTSUCCESS";
        public const string BACKUPFILENAME = "BACKUPFILENAME";
        public const string BACKUPFILENAMENOSN = "BACKUPFILENAMENOSN";
        public const string BACKUPIMPORTERROR = "BACKUPIMPORTERROR";
        public const string BACKUPIMPORTSUCCESS = "BACKUPIMPORTSUCCESS";
        public const string BACKUPIMPORTSUCCESSREBOOT = "BACKUPIMPORTSUCCESSREBOOT";
        public const string CKEYENTERPRISEDIFFERENTTOCONFIGURATION = "CKEYENTERPRISEDIFFERENTTOCONFIGURATION";
        public const string ERRORIMPORTINGLICENSE = "ERRORIMPORTINGLICENSE";
        public const string LICENSE_EXPIRED = "LICENSE_EXPIRED";
        public const string PROCESSCANCELLED = "PROCESSCANCELLED";
        public const string SHOWSUPPORT = "SHOWSUPPORT";
        public const string SUPPORTADVICE_1 = "SUPPORTADVICE_1";
        public const string SUPPORTADVICE_2 = "SUPPORTADVICE_2";
        public const string SUPPORTADVICE_5 = "SUPPORTADVICE_5";
        public const string SYSTEMNUMBERDIFFERENTTODATABASE = "SYSTEMNUMBERDIFFERENTTODATABASE";
        public const string SYSTEMNUMEXISTSDATABASE = "SYSTEMNUMEXISTSDATABASE";
    }
}

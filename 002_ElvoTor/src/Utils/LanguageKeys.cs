/*
 * Holds the text keys the program looks up for its messages, either at top level or grouped in
 * nested classes by feature and message kind.
 */
namespace ElvoTor.Utils
{
    /// <summary>
    /// Language keys of the program's texts.
    /// </summary>
    public static class LanguageKeys
    {
        public static class MigrateImportRestore
        {
            public static class GeneralMessages
            {
                /// <summary>
                /// A nested key spells its class path joined by underscores, followed by the
                /// constant's name.
                /// </summary>
                public const string MessageIncorrectPasswordEntered = "MigrateImportRestore_GeneralMessages_MessageIncorrectPasswordEntered";
            }
        }

        public const string SE0080 = "SE0080";
        public const string SomethingWentWrong = "SomethingWentWrong";
        public const string UpdatingAccesses = "UpdatingAccesses";
        public const string UpdatingPositions = "UpdatingPositions";
    }
}

/*
 * Holds the program's texts as constants and also lets them be looked up by field name at run
 * time, through the indexer of the single Language instance.
 */
namespace ElvoTor.Properties
{
    /// <summary>
    /// Texts of the program.
    /// </summary>
    public static class TranslationStrings
    {
        /// <summary>
        /// Texts of the program, also read by name through Default.
        /// </summary>
        public sealed class Language
        {
            public const string TAG_DatabaseView_Debug_EnterMethod = "Database view: entering the method";
            public const string TAG_DatabaseView_Debug_ExitNegative = "Database view: leaving the method without success";
            public const string TAG_DatabaseView_Debug_ExitPositive = "Database view: leaving the method with success";
            public const string TAG_DatabaseViewDatabaseConnectionTitle = "ViewDatabaseConnection";
            public const string TAG_LocalPD_Debug_SetupCommunication_Autodetection = "Local PD: detecting the programming device";
            public const string TAG_LocalPD_Debug_SetupCommunication_AutodetectionError = "Local PD: the programming device was not detected";
            public const string TAG_LocalPD_Debug_SetupCommunication_AutodetectionPortNumber = "Local PD: port number ";
            public const string TAG_LocalPD_Debug_SetupCommunication_AutodetectionPortSpeed = "Local PD: port speed ";
            public const string TAG_LocalPD_Debug_SetupCommunication_AutodetectionValuesSet = "Local PD: port values set";
            public const string TAG_LocalPD_Debug_SetupCommunication_EnterMethod = "Local PD: setting up the communication";
            public const string TAG_LocalPD_Debug_SetupCommunication_ExitPositive = "Local PD: communication set up";
            /// <summary>
            /// The value repeats the constant's own name, so the indexer returns that name as the
            /// text for this entry.
            /// </summary>
            public const string TAG_LocalPD_SetupCommunication_AutodetectionError = "TAG_LocalPD_SetupCommunication_AutodetectionError";

            /// <summary>
            /// This is the only instance, since the constructor is private; name lookups go through
            /// it, as Language.Default[name].
            /// </summary>
            public static readonly Language Default = new Language();

            private Language()
            {
            }

            /// <summary>
            /// The text of the given name, or null when there is none.
            /// </summary>
            public object this[string name]
            {
                get
                {
                    // GetField with only a name searches public static and instance fields by
                    // exact, case-sensitive name, which covers the public constants here.
                    System.Reflection.FieldInfo field = typeof(Language).GetField(name);
                    // GetValue(null) works because const fields are static. A misspelt or wrongly
                    // cased name finds no field and gives null rather than an exception.
                    return field == null ? null : field.GetValue(null);
                }
            }
        }
    }
}

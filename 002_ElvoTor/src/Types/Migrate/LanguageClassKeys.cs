namespace ElvoTor.Types.Migrate
{
    /// <summary>
    /// IDs of the migration views.
    /// </summary>
    public static class LanguageClassKeys
    {
        public static class ViewMigration
        {
            /// <summary>
            /// The views in which the user picks a person's phone, e-mail or address.
            /// </summary>
            public const string ViewSelections = "ViewMigrationSelections";
        }
    }
}

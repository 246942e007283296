namespace ElvoTor.ViewsIDs.MigrateImportRestore
{
    /// <summary>
    /// IDs of the migrate, import and restore views.
    /// </summary>
    public static class MigrateImportRestoreViewsIDs
    {
        public const string TypePassword = "ViewTypePassword";
    }
}

namespace ElvoTor.Utils
{
    /// <summary>
    /// Keys of the language texts that the list columns use.
    /// </summary>
    public static class CLIQLanguage
    {
        #region Constants
        /// <summary>
        /// Header of the file column, which is never sortable.
        /// </summary>
        public const string Columns_File = "Columns_File";
        #endregion
    }
}

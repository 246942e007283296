namespace ElvoTor.Managers.DataModel.FieldName
{
    /// <summary>
    /// Folders of the program's assemblies, relative to the executable's folder
    /// </summary>
    public static class AssemblyFolderNames
    {
        /// <summary>
        /// The folder of the managers' assembly: the executable's own folder
        /// </summary>
        public const string BinFolder = ".";
    }
}

namespace ElvoTor.Managers.DataModel.FieldName
{
    /// <summary>
    /// File names of the program's assemblies
    /// </summary>
    public static class AssemblyFileNames
    {
        /// <summary>
        /// The assembly that holds the managers and the DB updates: the program itself
        /// </summary>
        public const string ManagersDLLName = "ElvoTor.exe";
    }
}

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Stand-in for the table of hidden texts that ControllerActions reads by number, like
    /// StringResources: the table is not in the first commit and is not rebuilt, so every number
    /// gives an empty text.
    /// </summary>
    public static class A
    {
        public static string G(int number)
        {
            return string.Empty;
        }
    }
}

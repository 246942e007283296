namespace ElvoTor.DataModel
{
    /// <summary>
    /// Stand-in for the table of hidden texts that KeyLine and MechanicalKey read by number; the
    /// table is not in the first commit and is not rebuilt: every number gives an empty text (as a
    /// property name, an empty text tells the views that every property changed).
    /// </summary>
    public static class StringResources
    {
        public static string Get(int number)
        {
            return string.Empty;
        }
    }
}

namespace ElvoTor.Types.CKeys
{
    /// <summary>
    /// Special values of the C-Keys' fields.
    /// </summary>
    public static class CKeySpecialFunctions
    {
        /// <summary>
        /// External ID of a C-Key that has none.
        /// </summary>
        public const string NoExternalID = "";
    }
}

namespace ElvoTor.FileFormats.A2B
{
    /// <summary>
    /// Actions of a migration file that the business log names.
    /// </summary>
    public static class CylinderActionTypes
    {
        /// <summary>
        /// An element inserted.
        /// </summary>
        public const string I = "I";
    }
}

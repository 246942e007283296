namespace ElvoTor.CDemo
{
    /// <summary>
    /// Texts of the demo mode.
    /// </summary>
    public static class DemoUtils
    {
        /// <summary>
        /// Language key of the notice that a function does not work in demo mode.
        /// </summary>
        public const string DemoNonFuncionalMessageCode = "TextIsDemoFunctionality";
    }
}

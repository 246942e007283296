namespace ElvoTor.Utils.RestData
{
    /// <summary>
    /// Where the REST calls to the controller go.
    /// </summary>
    public static class RestCaller
    {
        /// <summary>
        /// Returns or sets the base address of the controller's API.
        /// </summary>
        public static string URLBase { get; set; }
    }
}

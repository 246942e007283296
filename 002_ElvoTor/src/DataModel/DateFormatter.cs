namespace ElvoTor.DataModel
{
    /// <summary>
    /// Text formats of the data model's dates.
    /// </summary>
    public static class DateFormatter
    {
        /// <summary>
        /// Creation, hand-out and hand-in times as written to files, to the second.
        /// </summary>
        public const string CreationDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    }
}

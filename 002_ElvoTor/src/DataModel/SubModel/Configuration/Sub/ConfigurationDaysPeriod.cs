namespace ElvoTor.DataModel.SubModel.Configuration.Sub
{
    /// <summary>
    /// Represents a period of days, months and years after which one or more items of the application will expire.
    /// </summary>
    public class ConfigurationDaysPeriod
    {
        /// <summary>
        /// Defaults to permanent with all counts at zero, so a new period does not expire.
        /// </summary>
        public ConfigurationDaysPeriod()
        {
            Years = 0;
            Months = 0;
            Days = 0;
            // While Permanent is true the year, month and day counts here are kept only as stored
            // values.
            Permanent = true;
        }

        /// <summary>
        /// Returs or sets the years for which a condition will be valid.
        /// </summary>
        public int Years { get; set; }
        /// <summary>
        /// Returs or sets the months for which a condition will be valid.
        /// </summary>
        public int Months { get; set; }
        /// <summary>
        /// Returs or sets the days for which a condition will be valid.
        /// </summary>
        public int Days { get; set; }
        /// <summary>
        /// Returns or sets if the condition is permanent and so valid. 
        /// </summary>
        public bool Permanent { get; set; }
    }
}

namespace ElvoTor.Utils.Limits
{
    /// <summary>
    /// The limits of what the program holds.
    /// </summary>
    public class ApplicationLimits
    {
        #region Fields
        private static readonly ApplicationLimits _current = new ApplicationLimits();
        #endregion

        #region Properties
        /// <summary>
        /// Returns the limits of the program.
        /// </summary>
        public static ApplicationLimits Current => _current;

        /// <summary>
        /// Returns the number of systems the database holds at most.
        /// </summary>
        public int MaxNumberOfSystemsInDB => 100;
        #endregion
    }
}

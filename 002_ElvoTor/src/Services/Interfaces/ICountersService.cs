namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// ICountersService
    /// </summary>
    public interface ICountersService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded.
        /// </summary>
        bool DataLoaded { get; set; }

        /// <summary>
        /// LoadingData is read-only and reports a load still in progress, which is separate from
        /// DataLoaded.
        /// </summary>
        bool LoadingData { get; }

        /// <summary>
        /// GetNextEmployeeNumber 
        /// Get next identifier of person of type employee.
        /// </summary>
        /// <returns>The next employee number identifier<see cref="int"/></returns>
        int GetNextEmployeeNumber();

        /// <summary>
        /// GetNextVisitorNumber
        /// Get next identifier of person of type visitor.
        /// </summary>
        /// <returns>The next visitor number identifier<see cref="int"/></returns>
        int GetNextVisitorNumber();

        /// <summary>
        /// Updates counters data
        /// </summary>
        void UpdateCounters();

        /// <summary>
        /// Creates new Counters type entity
        /// </summary>
        void CreateCounters(Counters counters);
    }
}

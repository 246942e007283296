namespace ElvoTor.Services.Interfaces
{
    using ElvoTor.CLIQ.CLIQObjects;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// Unlike the other services, this one has no DataLoaded flag; Configuration gives direct
    /// access to the current settings.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// ResetIndexers
        /// </summary>
        void ResetIndexers();

        /// <summary>
        /// GetConfigurationAACode
        /// </summary>
        /// <returns>The <see cref="AACode"/></returns>
        AACode GetConfigurationAACode();

        /// <summary>
        /// GetConfiguration
        /// </summary>
        /// <returns>The <see cref="Configuration"/></returns>
        Configuration GetConfiguration();

        /// <summary>
        /// The UpdateConfiguration
        /// </summary>
        /// <param name="configuration">The configuration<see cref="Configuration"/></param>
        void UpdateConfiguration(Configuration configuration);

        /// <summary>
        /// The UpdateConfigurationAACode
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="AACode"/></param>
        void UpdateConfigurationAACode(AACode aaCode);

        /// <summary>
        /// The UpdateConfigurationCustomLockID
        /// </summary>
        /// <param name="configuration">The configuration<see cref="Configuration"/></param>
        void UpdateConfigurationCustomLockID(Configuration configuration);

        /// <summary>
        /// This property exposes the same configuration that GetConfiguration returns.
        /// </summary>
        Configuration Configuration { get; }
    }
}

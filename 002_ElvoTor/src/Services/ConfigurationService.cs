/*
 * Keeps one cached Configuration object in front of a configuration transceiver that is resolved
 * from the service locator on first use. The Configuration property loads it on first read, while
 * GetConfiguration always refetches and overwrites the cache. Update methods write through the
 * transceiver first and only then replace or patch the cache, so a transceiver call that throws
 * leaves the cache as it was. AACode reads and updates also set the cached object's AACode,
 * loading the configuration first if nothing is cached.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Services
{
    public class ConfigurationService : ServiceBase, IConfigurationService
    {
        #region Private 
        #region Transceivers
        private IConfigurationTransceiver _transceiver;
        /// <summary>
        /// Resolved on the first access and reused afterwards; nothing resets it back to null.
        /// </summary>
        private IConfigurationTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<IConfigurationTransceiver>();

                return _transceiver;
            }
        }
        #endregion Transceivers
        #endregion Private 

        #region Public

        #region Construction / Destruction

        public ConfigurationService()
        {
        }

        #endregion Construction / Destruction

        #region Interface methods

        #region Properties
        public Configuration Configuration
        {
            get
            {
                // The first read fetches through GetConfiguration, which stores the result itself.
                // Later reads return the same object until an update or another GetConfiguration
                // call replaces it.
                if (_configuration == null) 
                  _configuration = GetConfiguration();
                return _configuration;
            }

            private set
            {
                _configuration = value; 
            }
        }
        Configuration _configuration;
        #endregion Properties 

        public void ResetIndexers()
        {
            // Passes straight to the transceiver; the cached configuration is left untouched.
            Transceiver.ResetIndexers();
        }

        /// <summary>
        /// Get the Configuration AACode from DB 
        /// </summary>
        /// <returns></returns>
        public AACode GetConfigurationAACode()
        {
            LogManager.LogTechnical("Getting " + nameof(AACode));
            AACode aaCode = Transceiver.GetConfigurationAACode();
            // A full fetch happens only when nothing is cached. Its AACode is then overwritten
            // with the one just read, so both paths end with the same AACode.
            if (_configuration == null)
                _configuration = GetConfiguration();

            _configuration.AACode = aaCode; 
            return aaCode; 
        }

        /// <summary>
        /// Get Configuration but never from Memory 
        /// </summary>
        /// <returns></returns>
        public Configuration GetConfiguration()
        {
            LogManager.LogTechnical("Getting " + nameof(Configuration));
            // Always goes to the transceiver and replaces any cached object; the Configuration
            // property relies on this assignment to fill its cache.
            _configuration = Transceiver.GetConfiguration();
            return _configuration;
        }

        /// <summary>
        /// Update Configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void UpdateConfiguration(Configuration configuration )
        {
            LogManager.LogTechnical("Updating " + nameof(Configuration));
            Transceiver.UpdateConfiguration(configuration);
            // The caller's instance becomes the cache itself, so later changes the caller makes to
            // it show through the Configuration property.
            _configuration = configuration;
        }

        /// <summary>
        /// Update the Configuration AACode 
        /// </summary>
        /// <param name="aaCode"></param>
        public void UpdateConfigurationAACode(AACode aaCode)
        {
            LogManager.LogTechnical("Updating " + nameof(aaCode));
            Transceiver.UpdateConfigurationAACode(aaCode);

            // When nothing is cached, the configuration is fetched after the AACode was written.
            // It is still patched with the passed AACode below.
            if (_configuration == null)
                _configuration = GetConfiguration(); 

            _configuration.AACode = aaCode; 
        }

        /// <summary>
        /// Update the Configuration CustomLockID 
        /// </summary>
        /// <param name="configuration"></param>
        public void UpdateConfigurationCustomLockID(Configuration configuration)
        {
            LogManager.LogTechnical("Updating " + nameof(configuration));
            Transceiver.UpdateConfigurationCustomLockID(configuration);
           // As in UpdateConfiguration, the whole passed object replaces the cache, not only its
           // CustomLockID.
           _configuration = configuration;
        }

       #endregion Interface methods
        #endregion Public
    }
}

/*
 * Passes configuration reads and updates through to a configuration service and writes a technical
 * log entry around each call. The service is fetched from the service locator on first use and
 * kept in a field, so the constructor needs no dependencies.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    public class ConfigurationActions : ActionsBase, IConfigurationActions
    {
        private IConfigurationService _configurationService;

        public ConfigurationActions()
        {
            
        }

        /// <summary>
        /// The ?? assignment calls GetService only while the field is still null, so every later
        /// access reuses the first instance it returned.
        /// </summary>
        private IConfigurationService ConfigurationService => _configurationService ?? (_configurationService = ServiceLocator.Current.GetService<IConfigurationService>());

        public Configuration GetConfiguration()
        {
            LogManager.LogTechnical("ConfigurationService");
            return ConfigurationService.GetConfiguration();
        }

        public void UpdateConfiguration(Configuration configuration)
        {
            LogManager.LogTechnical("ConfigurationService");
            ConfigurationService.UpdateConfiguration(configuration);
            LogManager.LogTechnical("ConfigurationService");
        }
    }
}

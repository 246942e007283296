using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Configuration class in demo mode.
    /// </summary>
    public class ConfigurationDemoTransceiver : ConfigurationTransceiver, IConfigurationTransceiver
    {
        public ConfigurationDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// In demo mode the configuration comes from the configuration service instance, not from
        /// the database.
        /// </summary>
        public Configuration GetConfiguration()
        {
            return ServiceLocator.Current.GetService<IConfigurationService>().Configuration;
        }

        public override AACode GetConfigurationAACode()
        {
            // The demo code is fixed and never read from storage.
            return AACode.FromByte(3);
        }
    }

    // @endcond
}

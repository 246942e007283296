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

        private bool mGettingConfiguration;

        /// <summary>
        /// In demo mode the configuration comes from the configuration service instance, not from
        /// the database. While the service's cache is still empty, the service asks again through
        /// this call, and that inner call answers the default configuration.
        /// </summary>
        public Configuration GetConfiguration()
        {
            if (mGettingConfiguration)
                return new Configuration();

            mGettingConfiguration = true;
            try
            {
                return ServiceLocator.Current.GetService<IConfigurationService>().Configuration;
            }
            finally
            {
                mGettingConfiguration = false;
            }
        }

        public override AACode GetConfigurationAACode()
        {
            // The demo code is fixed and never read from storage.
            return AACode.FromByte(3);
        }
    }

    // @endcond
}

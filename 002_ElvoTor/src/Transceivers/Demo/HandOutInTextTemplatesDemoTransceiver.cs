using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the HandOutInTemplate class in demo mode.
    /// </summary>
    public class HandOutInTextTemplatesDemoTransceiver : HandOutInTextTemplatesTransceiver, IHandOutInTextTemplatesTransceiver
    {
        public HandOutInTextTemplatesDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// Nothing is stored; the template comes back unchanged, so a later read won't find it.
        /// </summary>
        public HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            return handOutInTextTemplate;
        }
    }

    // @endcond

}

using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the HandOutInTemplate class in demo mode.
    /// </summary>
    public class HandOutInTextTemplatesDemoTransceiver : HandOutInTextTemplatesTransceiver, IHandOutInTextTemplatesTransceiver
    {
        /// <summary>
        /// The templates, kept in memory under no system, and the next ID the database would give.
        /// </summary>
        private readonly DemoRows<HandOutInTextTemplate, int> mRows = new DemoRows<HandOutInTextTemplate, int>();
        private int mIdCounter = 1;

        public HandOutInTextTemplatesDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// The template gets the next ID, as the database gives it.
        /// </summary>
        public HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            handOutInTextTemplate.ID = mIdCounter;
            return CreateHandOutInTextTemplateExtended(handOutInTextTemplate);
        }

        /// <summary>
        /// The template keeps its ID.
        /// </summary>
        public HandOutInTextTemplate CreateHandOutInTextTemplateExtended(HandOutInTextTemplate handOutInTextTemplate)
        {
            mIdCounter = Math.Max(mIdCounter, handOutInTextTemplate.ID + 1);
            return mRows.Save(handOutInTextTemplate);
        }

        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            mRows.Save(handOutInTextTemplate);
        }

        public void DeleteHandOutInTextTemplate(int id)
        {
            mRows.Delete(0, id);
        }

        public void DeleteHandOutInTextTemplates()
        {
            mRows.DeleteBySystem(0);
        }

        public ObservableCollection<HandOutInTextTemplate> GetHandOutInTextTemplates()
        {
            return mRows.GetBySystem(0);
        }
    }

    // @endcond

}

/*
 * Declares storage of the hand-out and hand-in text templates; no member takes a system ID, so
 * templates are not tied to a system by any parameter.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Text templates printed on hand-outs and hand-ins.
    /// </summary>
    public interface IHandOutInTextTemplatesTransceiver
    {
        HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
        /// <summary>
        /// Has the same signature as CreateHandOutInTextTemplate and also returns a template.
        /// </summary>
        HandOutInTextTemplate CreateHandOutInTextTemplateExtended(HandOutInTextTemplate handOutInTextTemplate);
        void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
        /// <summary>
        /// Deletes by ID, while DeleteHandOutInTextTemplates takes no argument.
        /// </summary>
        void DeleteHandOutInTextTemplate(int id);
        void DeleteHandOutInTextTemplates();
        ObservableCollection<HandOutInTextTemplate> GetHandOutInTextTemplates();
    }
}

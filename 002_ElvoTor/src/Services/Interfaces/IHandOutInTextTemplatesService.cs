/*
 * Declares a contract for hand-out and hand-in text templates with separate lists for each kind,
 * lookup by id, create, update and delete; none of its calls takes a system id.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IHandOutInTextTemplatesService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<HandOutInTextTemplate> GetHandOutTextTemplates();
        ObservableCollection<HandOutInTextTemplate> GetHandInTextTemplates();
        void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
        HandOutInTextTemplate GetHandOutInTextTemplateByID(int id);
        HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
        void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
    }
}

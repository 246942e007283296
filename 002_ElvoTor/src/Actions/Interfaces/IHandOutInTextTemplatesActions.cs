/*
 * Card and storage actions for the text templates of hand-outs and hand-ins. One
 * HandOutInTextTemplate type serves both kinds, so create, update and delete take no kind
 * argument.
 */
namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Hand out in text templates actions.
    /// </summary>
    public interface IHandOutInTextTemplatesActions
    {
        void ShowHandOutTextTemplateCard(HandOutInTextTemplate handOutTextTemplate);

        void ShowHandInTextTemplateCard(HandOutInTextTemplate handInTextTemplate);

        void ShowNewHandOutTextTemplateCard();

        void ShowNewHandInTextTemplateCard();

        void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

        void CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

        void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
    }
}

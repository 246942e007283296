/*
 * Fills the shared template list with hand-out or hand-in letter templates, chosen by the type in
 * the ShowSelectHandOutInTextTemplateParameter. It routes new, edit and delete from the base list
 * to the matching IHandOutInTextTemplatesActions calls. The type must be set before
 * base.DeferredConstructor runs, because every override below branches on it.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Lists the letter templates of the type of the ShowSelectHandOutInTextTemplateParameter; the
    /// chosen one is edited or deleted, or a new one created, through the template actions.
    /// </summary>
    public class ViewModelSelectHandOutInTextTemplateList : ViewModelTemplateList<HandOutInTextTemplate>
    {
        #region Fields
        /// <summary>
        /// Any type other than HandIn is treated as hand-out in every branch below.
        /// </summary>
        private HandOutInTextTemplateType _templateType;
        private IHandOutInTextTemplatesActions _actions;
        #endregion

        #region Properties
        /// <summary>
        /// The actions service is looked up on first use and then reused.
        /// </summary>
        private IHandOutInTextTemplatesActions Actions
        {
            get { return _actions ?? (_actions = ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>()); }
        }
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _templateType = ParameterManager.GetParameter<ShowSelectHandOutInTextTemplateParameter>().TemplateType;
            // The base constructor runs only after _templateType is set, so any override it calls
            // already sees the right type.
            base.DeferredConstructor();
        }
        #endregion

        #region Protected Methods
        protected override ObservableCollection<HandOutInTextTemplate> GetItems()
        {
            IHandOutInTextTemplatesService service = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>();
            return _templateType == HandOutInTextTemplateType.HandIn ? service.GetHandInTextTemplates() : service.GetHandOutTextTemplates();
        }

        protected override void OnNew()
        {
            if (_templateType == HandOutInTextTemplateType.HandIn)
                Actions.ShowNewHandInTextTemplateCard();
            else
                Actions.ShowNewHandOutTextTemplateCard();
        }

        protected override void OnEdit(HandOutInTextTemplate item)
        {
            if (_templateType == HandOutInTextTemplateType.HandIn)
                Actions.ShowHandInTextTemplateCard(item);
            else
                Actions.ShowHandOutTextTemplateCard(item);
        }

        protected override void OnDelete(HandOutInTextTemplate item)
        {
            // Deleting does not depend on the type; one call serves both kinds.
            Actions.DeleteHandOutInTextTemplate(item);
        }
        #endregion
    }
}

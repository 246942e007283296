/*
 * Edits the name and text of one HandOutInTextTemplate. DeferredConstructor checks the parameters
 * in a fixed order: new hand-out, then new hand-in, then existing card. The first one present
 * decides both the template and whether saving creates or updates it. Edits are held in Name and
 * TemplateText and written into the template object only when saving, so closing without saving
 * leaves the object untouched.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Card of a hand-out or hand-in letter template: a new one (ShowNewHandOutTextTemplateCardParameter,
    /// ShowNewHandInTextTemplateCardParameter) is created, an existing one (ShowCardParameter) is
    /// updated on save through the text template actions.
    /// </summary>
    public class ViewModelHandOutInTextTemplateCard : ViewModelBase
    {
        #region Fields
        private HandOutInTextTemplate _template;
        /// <summary>
        /// True only for the two new-template parameters; OnSaveCommand uses it to choose between
        /// create and update.
        /// </summary>
        private bool _isNew;
        private string _name = "";
        private string _templateText = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewHandOutTextTemplateCardParameter>())
            {
                // The as cast gives null when Element is not a HandOutInTextTemplate, which keeps
                // saving disabled.
                _template = ParameterManager.GetParameter<ShowNewHandOutTextTemplateCardParameter>().Element as HandOutInTextTemplate;
                _isNew = true;
            }
            else if (ParameterManager.ExistsParameter<ShowNewHandInTextTemplateCardParameter>())
            {
                _template = ParameterManager.GetParameter<ShowNewHandInTextTemplateCardParameter>().Element as HandOutInTextTemplate;
                _isNew = true;
            }
            else if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                _template = ParameterManager.GetParameter<ShowCardParameter>().Element as HandOutInTextTemplate;
            }

            // With no usable template the fields stay empty.
            if (_template != null)
            {
                _name = _template.Name;
                _templateText = _template.TemplateText;
            }

            // Saving needs a template and a name that is not empty or whitespace; the template
            // text itself may be empty.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => _template != null && !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public string Name
        {
            get { return _name; }
            set { _name = value; Changed(nameof(Name)); }
        }

        public string TemplateText
        {
            get { return _templateText; }
            set { _templateText = value; Changed(nameof(TemplateText)); }
        }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            IHandOutInTextTemplatesActions actions = ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>();

            // The edits are copied into the template only now, just before the create or update
            // call.
            _template.Name = Name;
            _template.TemplateText = TemplateText;

            if (_isNew)
            {
                actions.CreateHandOutInTextTemplate(_template);
            }
            else
            {
                actions.UpdateHandOutInTextTemplate(_template);
            }

            // The view closes after the call whatever the actions did with the template.
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}

using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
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
    /// updated on save, and the created or changed message of its type is sent.
    /// </summary>
    public class ViewModelHandOutInTextTemplateCard : ViewModelBase
    {
        #region Fields
        private HandOutInTextTemplate _template;
        private bool _isNew;
        private string _name = "";
        private string _templateText = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewHandOutTextTemplateCardParameter>())
            {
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

            if (_template != null)
            {
                _name = _template.Name;
                _templateText = _template.TemplateText;
            }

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
            IHandOutInTextTemplatesService service = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>();

            _template.Name = Name;
            _template.TemplateText = TemplateText;

            if (_isNew)
            {
                _template = service.CreateHandOutInTextTemplate(_template);
            }
            else
            {
                service.UpdateHandOutInTextTemplate(_template);
            }

            if (_template.TemplateType == HandOutInTextTemplateType.HandOut)
            {
                if (_isNew)
                {
                    MessageManager.Send(new HandOutTextTemplateCreatedMessage(_template));
                }
                else
                {
                    MessageManager.Send(new HandOutTextTemplateChangedMessage(_template));
                }
            }
            else if (_template.TemplateType == HandOutInTextTemplateType.HandIn)
            {
                if (_isNew)
                {
                    MessageManager.Send(new HandInTextTemplateCreatedMessage(_template));
                }
                else
                {
                    MessageManager.Send(new HandInTextTemplateChangedMessage(_template));
                }
            }

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}

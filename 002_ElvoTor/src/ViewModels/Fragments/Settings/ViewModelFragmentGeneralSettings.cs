namespace ElvoTor.ViewModels.Fragments.Settings
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.SubModel.Configuration;
    using ElvoTor.Managers.Notifications.Interfaces;
    using ElvoTor.Messages.HandIns;
    using ElvoTor.Messages.HandOuts;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the general settings fragment: the hand-out and hand-in text templates, whose
    /// rows open their cards or are deleted, and the general configuration, saved through the
    /// configuration actions.
    /// </summary>
    public class ViewModelFragmentGeneralSettings : ViewModelFragment
    {
        #region Actions
        private IHandOutInTextTemplatesActions HandOutInTextTemplatesActions => ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>();

        private IConfigurationActions ConfigurationActions => ServiceLocator.Current.GetService<IConfigurationActions>();
        #endregion

        #region Public Properties
        /// <summary>
        /// The hand-out text templates, read again each time the list is bound.
        /// </summary>
        public ObservableCollection<HandOutInTextTemplate> HandOutTextTemplates
        {
            get
            {
                return ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandOutTextTemplates();
            }
        }

        /// <summary>
        /// The hand-in text templates, read again each time the list is bound.
        /// </summary>
        public ObservableCollection<HandOutInTextTemplate> HandInTextTemplates
        {
            get
            {
                return ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandInTextTemplates();
            }
        }

        /// <summary>
        /// The general configuration that the fragment edits, read again each time it is shown.
        /// </summary>
        public Configuration Configuration { get; private set; }

        public ICommand ShowHandOutTextTemplateCardCommand { get; private set; }
        public ICommand ShowHandInTextTemplateCardCommand { get; private set; }
        public ICommand DeleteTextTemplateCommand { get; private set; }
        public ICommand SaveConfigurationCommand { get; private set; }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            ShowHandOutTextTemplateCardCommand = new RelayCommand(p => HandOutInTextTemplatesActions.ShowHandOutTextTemplateCard((HandOutInTextTemplate)p), p => p is HandOutInTextTemplate);
            ShowHandInTextTemplateCardCommand = new RelayCommand(p => HandOutInTextTemplatesActions.ShowHandInTextTemplateCard((HandOutInTextTemplate)p), p => p is HandOutInTextTemplate);
            DeleteTextTemplateCommand = new RelayCommand(p => HandOutInTextTemplatesActions.DeleteHandOutInTextTemplate((HandOutInTextTemplate)p), p => p is HandOutInTextTemplate);
            SaveConfigurationCommand = new RelayCommand(p => SaveConfiguration(), p => Configuration != null && CompanyDataValid);
            MessageManager.Subscribe<HandOutTextTemplateCreatedMessage>(TemplatesChanged, true);
            MessageManager.Subscribe<HandOutTextTemplateDeletedMessage>(TemplatesChanged, true);
            MessageManager.Subscribe<HandInTextTemplateCreatedMessage>(TemplatesChanged, true);
            MessageManager.Subscribe<HandInTextTemplateDeletedMessage>(TemplatesChanged, true);
        }

        public override void Activated()
        {
            Configuration = ConfigurationActions.GetConfiguration();
            Changed(nameof(Configuration));
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<HandOutTextTemplateCreatedMessage>(TemplatesChanged);
            MessageManager.Unsubscribe<HandOutTextTemplateDeletedMessage>(TemplatesChanged);
            MessageManager.Unsubscribe<HandInTextTemplateCreatedMessage>(TemplatesChanged);
            MessageManager.Unsubscribe<HandInTextTemplateDeletedMessage>(TemplatesChanged);

            base.Dispose();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Whether every company field passes its check, as its field shows it.
        /// </summary>
        private bool CompanyDataValid
        {
            get
            {
                ConfigurationCompanyData companyData = Configuration.CompanyData;
                return new[] { nameof(companyData.Name), nameof(companyData.Address), nameof(companyData.ZipCode), nameof(companyData.City),
                    nameof(companyData.Province), nameof(companyData.Country), nameof(companyData.Phone), nameof(companyData.Email) }.All(column => companyData[column] == null);
            }
        }

        /// <summary>
        /// The configuration saved, the notifications summary is built again on its settings.
        /// </summary>
        private void SaveConfiguration()
        {
            ConfigurationActions.UpdateConfiguration(Configuration);
            ServiceLocator.Current.GetService<INotificationsManager>().RefreshNotifications();
        }

        /// <summary>
        /// A template created or deleted is shown in, or taken from, its list.
        /// </summary>
        private void TemplatesChanged<T>(T message)
        {
            Changed(nameof(HandOutTextTemplates));
            Changed(nameof(HandInTextTemplates));
        }
        #endregion
    }
}

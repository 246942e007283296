namespace ElvoTor.ViewModels.Fragments.Settings
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the general settings fragment: the hand-out and hand-in text templates.
    /// </summary>
    public class ViewModelFragmentGeneralSettings : ViewModelFragment
    {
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
        #endregion
    }
}

/*
 * Shows the remote list fragment. The constructor loads the XAML and asks the view model manager
 * for a new ViewModelFragmentRemoteList to use as its DataContext. Dispose first disposes the base
 * fragment, then hands that same view model back to the manager to be destroyed and clears
 * DataContext. Each fragment instance therefore owns exactly one view model, created and destroyed
 * through the manager.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Remote;

namespace ElvoTor.Fragments.Remote
{
    /// <summary>
    /// Fragment of the list of the controller and the remote programming devices.
    /// </summary>
    public partial class FragmentRemoteList : Fragment
    {
        #region Constructor
        public FragmentRemoteList(string fragmentID)
            : base(fragmentID, FragmentType.RemoteList)
        {
            InitializeComponent();

            // The view model comes from the manager rather than being built here, so that its
            // release goes through the same manager in Dispose.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentRemoteList>();
        }
        #endregion

        #region Public Methods
        public override void Dispose()
        {
            base.Dispose();

            // DataContext is a property and cannot be passed by ref, so it is copied into a local
            // first.
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            // Cleared after destruction so the fragment no longer holds the destroyed view model.
            DataContext = null;
        }
        #endregion
    }
}

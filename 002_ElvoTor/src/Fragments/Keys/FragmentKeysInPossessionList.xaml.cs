using ElvoTor.CustomControls.TextBoxes;
using ElvoTor.CustomControls.Utils;
using ElvoTor.CustomControls;
using ElvoTor.CustomControls.Fragments;

namespace ElvoTor.Fragments.Keys
{
    /// <summary>
    /// This class implements the fragment to display the list of keys in possession.
    /// </summary>
    public partial class FragmentKeysInPossessionList : Fragment
    {
        #region Constructor

        /// <summary>
        /// This method represents the constructor method of this class.
        /// </summary>
        /// <param name="fragmentID">The fragment ID.</param>
        public FragmentKeysInPossessionList(string fragmentID) : base(fragmentID, Types.Fragments.FragmentType.KeysInPossessionList)
        {
            // Initialize the components designed with XAML.
            InitializeComponent();

            // Assign the view model to the data context of this view.
            DataContext = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().
                CreateViewModel<ViewModels.Fragments.Keys.ViewModelFragmentKeysInPossessionList>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method disposes all the underlining data when is called.
        /// </summary>
        public override void Dispose()
        {
            // Call the parent method to make underlining clean ups.
            base.Dispose();

            // Get the data context.
            object viewModel = DataContext;

            // Destroy the view model.
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().DestroyViewModel(ref viewModel);

            // Invalidate the view model variable.
            viewModel = null;

            // Invalidate the data context.
            DataContext = null;
        }

        #endregion
    }
}

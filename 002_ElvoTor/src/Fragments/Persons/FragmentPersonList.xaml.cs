using ElvoTor.CustomControls.TextBoxes;
using ElvoTor.CustomControls.Utils;
using ElvoTor.CustomControls;
using ElvoTor.CustomControls.Fragments;

namespace ElvoTor.Fragments.Persons
{
    /// <summary>
    /// This class implements the fragment to display the person list.
    /// </summary>
    public partial class FragmentPersonList : Fragment
    {
        #region Private Fields

        /// <summary>
        /// This object stores the list data loaded listener of the list custom control.
        /// </summary>
        private ListDataLoadedListener listDataLoadedListener;

        #endregion

        #region Constructor

        /// <summary>
        /// This method represents the constructor method of this class.
        /// </summary>
        /// <param name="fragmentID">The fragment ID.</param>
        public FragmentPersonList(string fragmentID) : base(fragmentID, Types.Fragments.FragmentType.PersonList)
        {
            // Initialize the components designed with XAML.
            InitializeComponent();

            // Assign the view model to the data context of this view.
            DataContext = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().
                CreateViewModel<ViewModels.Fragments.Persons.ViewModelFragmentPersonList>();

            // Get the list data loaded listener for the list control.
            listDataLoadedListener = new ListDataLoadedListener(CustomRadGridViewPersonList, ElvoTor.Types.UI.ListEntityType.Persons);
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

            // Dispose the list data loade listener.
            listDataLoadedListener.Dispose();
        }

        #endregion
    }
}

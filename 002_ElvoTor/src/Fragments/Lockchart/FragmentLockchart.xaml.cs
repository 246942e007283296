using ElvoTor.CustomControls.TextBoxes;
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Messages.Lockchart;
using System.Windows.Input;

namespace ElvoTor.Fragments.Lockchart
{
    /// <summary>
    /// This class implements the fragment to display the lockchart.
    /// </summary>
    public partial class FragmentLockchart : Fragment
    {
        #region Constructor

        /// <summary>
        /// This method represents the constructor method of this class.
        /// </summary>
        /// <param name="fragmentID">The fragment ID.</param>
        public FragmentLockchart(string fragmentID) : base(fragmentID, Types.Fragments.FragmentType.Lockchart)
        {
            // Initialize the components designed with XAML.
            InitializeComponent();

            // Assign the view model to the data context of this view.
            DataContext = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().
                CreateViewModel<ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart>();

            // Subscribe to preview key down.
            PreviewKeyDown += new KeyEventHandler(FragmentLockchart_PreviewKeyDown);

            // Subscribe to the required messages.
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Subscribe<ScrollLockchartToElementMessage>(
                OnLockchartScrollToElementMessage, false);
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Subscribe<RefreshLockchartRequestMessage>(
                OnRefreshLockchartRequestMessage, false);
        }

        /// <summary>
        /// Shift+F8 toggles the key nodes and Ctrl+F8 toggles the cylinder nodes. Modifiers must
        /// equal the single modifier exactly, so Ctrl+Shift+F8 matches neither. The event is marked
        /// handled so the key does not reach the chart control.
        /// </summary>
        private void FragmentLockchart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handle the key in the preview (tunnelling) phase so the shortcut still works while a
            // child control, such as the search box, has focus.
            if (e.Key == Key.F8)
            {
                // Casting DataContext assumes the view model set in the constructor. After Dispose
                // the context is null, and the cast would then throw.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    // Execute the open/close key nodes command.
                    ((ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)DataContext).OpenCloseKeyNodesCommand.Execute(null);

                    // Flag the handled state.
                    e.Handled = true;
                }
            }
            // This is a separate check, not an else branch. Both checks look at the same key, but
            // their modifiers exclude each other, so at most one command runs per key press.
            if (e.Key == Key.F8)
            {
                // This fires only when Control is the sole modifier held.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    // Execute the open/close cylinder nodes command.
                    ((ViewModels.Fragments.Lockchart.ViewModelFragmentLockchart)DataContext).OpenCloseCylinderNodesCommand.Execute(null);

                    // Flag the handled state.
                    e.Handled = true;
                }
            }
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

        #region Message Handler

        /// <summary>
        /// This method handles the message.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnLockchartScrollToElementMessage(ScrollLockchartToElementMessage message)
        {
            // Scroll to the requested item.
            LockchartControl.ScrollToItem(message.IndexToSelect);
        }

        /// <summary>
        /// This method handles the message.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnRefreshLockchartRequestMessage(RefreshLockchartRequestMessage message)
        {
            // Draw the cells again with the accesses as they are now.
            LockchartControl.Refresh();
        }

        #endregion
    }
}

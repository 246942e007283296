/*
 * Opens a movable licence window bound to a ViewModelLicense. Once the window has loaded, that
 * view model fills LicenseRichTextBox, and Dispose returns it to the view model manager.
 */
using System.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewLicense.xaml: the licence file is loaded into the box once the
    /// view is loaded.
    /// </summary>
    public partial class ViewLicense : CustomControls.Windows.MoveableWindow
    {
        public ViewLicense()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLicense>();

            // Loading waits for the Loaded event so the view model gets a rich text box that is
            // already part of a loaded window, not one fresh from InitializeComponent.
            Loaded += ViewLicense_Loaded;
        }

        /// <summary>
        /// The cast assumes DataContext is still the ViewModelLicense set in the constructor.
        /// </summary>
        private void ViewLicense_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModelLicense)DataContext).LoadRtfFileInRichTextBox(LicenseRichTextBox);
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Handed back after any loading, then DataContext is cleared before base disposal.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

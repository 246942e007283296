/*
 * Opens a movable progress dialog bound to a ViewModelProgress. Its work is started by running the
 * view model's LoadedCommand once the window has loaded, and Dispose returns the view model to the
 * manager.
 */
using System.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewProgress.xaml: its task starts once the dialog is loaded.
    /// </summary>
    public partial class ViewProgress : CustomControls.Windows.MoveableWindow
    {
        public ViewProgress()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelProgress>();

            // Starting from Loaded rather than the constructor means the dialog is in place before
            // the work begins.
            Loaded += ViewProgress_Loaded;
        }

        /// <summary>
        /// LoadedCommand runs with a null parameter, and the cast assumes the constructor's view
        /// model is still the DataContext.
        /// </summary>
        private void ViewProgress_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModelProgress)DataContext).LoadedCommand.Execute(null);
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

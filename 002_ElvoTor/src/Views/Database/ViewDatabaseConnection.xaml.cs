/*
 * Opens a movable window for database connection settings, bound to a ViewModelDatabaseConnection
 * that the view model manager creates on construction and takes back when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Database;

namespace ElvoTor.Views.Database
{
    /// <summary>
    /// Interaction logic for ViewDatabaseConnection.xaml
    /// </summary>
    public partial class ViewDatabaseConnection : CustomControls.Windows.MoveableWindow
    {
        public ViewDatabaseConnection()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelDatabaseConnection>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The manager gets the view model before bindings are cut and before base disposal
            // runs.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

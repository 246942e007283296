/*
 * Opens a movable window for a new login, bound to a ViewModelNewLogin that the view model manager
 * creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewNewLogin.xaml
    /// </summary>
    public partial class ViewNewLogin : CustomControls.Windows.MoveableWindow
    {
        public ViewNewLogin()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewLogin>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Return the view model before cutting bindings and disposing the base window.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

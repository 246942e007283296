/*
 * Opens the movable About window, bound to a ViewModelAbout that the view model manager creates on
 * construction and takes back when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewAbout.xaml
    /// </summary>
    public partial class ViewAbout : CustomControls.Windows.MoveableWindow
    {
        public ViewAbout()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelAbout>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Return the view model, empty DataContext, then dispose the base.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

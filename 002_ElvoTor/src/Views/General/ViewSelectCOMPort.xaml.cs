/*
 * Opens a movable window for choosing a COM port, bound to a ViewModelSelectCOMPort that the view
 * model manager creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewSelectCOMPort.xaml
    /// </summary>
    public partial class ViewSelectCOMPort : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectCOMPort()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCOMPort>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Return the view model, clear DataContext, then dispose the base window.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

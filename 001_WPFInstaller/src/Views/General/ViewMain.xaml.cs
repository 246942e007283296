/*
 * Makes the main window's view model through the view-model manager when the window is built, and
 * hands it back to that manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using WPFInstaller.ViewModels.Views.General;

namespace WPFInstaller.Views.General
{
    /// <summary>
    /// Interaction logic for ViewMain.xaml
    /// </summary>
    public partial class ViewMain : ElvoTor.CustomControls.Windows.MoveableWindow
    {
        public ViewMain()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMain>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // A property cannot be passed by ref, so a local copy is passed instead. DataContext
            // itself is cleared on the next line.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

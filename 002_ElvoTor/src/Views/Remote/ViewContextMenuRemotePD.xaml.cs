/*
 * Window bound to a ViewModelContextMenuRemotePD that the view-model manager, found through the
 * service locator, creates after InitializeComponent and destroys on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Remote;

namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewContextMenuRemotePD.xaml
    /// </summary>
    public partial class ViewContextMenuRemotePD : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuRemotePD()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuRemotePD>();
        }

        public override void Dispose()
        {
            // DestroyViewModel takes its argument by ref, which a property cannot be, so the value
            // goes through a local.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

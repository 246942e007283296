/*
 * Window whose DataContext is a ViewModelContextMenuController created through the service-located
 * view-model manager and destroyed by that manager on Dispose, before the base window disposes.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Remote;

namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewContextMenuController.xaml
    /// </summary>
    public partial class ViewContextMenuController : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuController()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuController>();
        }

        public override void Dispose()
        {
            // Copied to a local since a property cannot be passed by ref; the property is cleared
            // separately below.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Code-behind for a MoveableWindow bound to a ViewModelContextMenuElectronicKey, which the
 * IViewModelManager creates when the window is constructed and destroys when the window is
 * disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuElectronicKey.xaml
    /// </summary>
    public partial class ViewContextMenuElectronicKey : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuElectronicKey()
        {
            InitializeComponent();
            // Assigned once InitializeComponent has built the XAML tree; the manager comes from
            // ServiceLocator.Current and must be registered by then.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuElectronicKey>();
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

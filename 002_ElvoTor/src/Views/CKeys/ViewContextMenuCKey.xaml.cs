/*
 * Opens a movable window holding a CKey context menu, bound to a ViewModelContextMenuCKey that the
 * view model manager creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.CKeys;

namespace ElvoTor.Views.CKeys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuCKey.xaml
    /// </summary>
    public partial class ViewContextMenuCKey : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuCKey()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuCKey>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Return the view model, clear the binding source, then let the base window dispose,
            // in that order.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

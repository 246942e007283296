/*
 * Opens a movable window with a context menu for a cylinder group, bound to a
 * ViewModelContextMenuCylinderGroup that the view model manager creates and later takes back on
 * Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewContextMenuCylinderGroup.xaml
    /// </summary>
    public partial class ViewContextMenuCylinderGroup : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuCylinderGroup()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuCylinderGroup>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Same teardown order as the other views: return the view model, clear DataContext,
            // then dispose the base.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Opens a movable window with a cylinder context menu, bound to a ViewModelContextMenuCylinder
 * created by the view model manager and returned to it on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewContextMenuCylinder.xaml
    /// </summary>
    public partial class ViewContextMenuCylinder : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuCylinder()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuCylinder>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model goes back to the manager before bindings lose their source and before
            // the base window disposes.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

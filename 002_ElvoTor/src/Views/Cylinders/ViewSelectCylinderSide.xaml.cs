/*
 * Opens a movable window for picking a cylinder side, bound to a ViewModelSelectCylinderSide that
 * the view model manager creates in the constructor and takes back on disposal.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewSelectCylinderSide.xaml
    /// </summary>
    public partial class ViewSelectCylinderSide : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectCylinderSide()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCylinderSide>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model goes to the manager by ref through a local, and bindings lose their
            // source before the base window disposes.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

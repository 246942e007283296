/*
 * Opens a movable window for selecting a cylinder whose authorization list is copied, bound to a
 * ViewModelSelectCylinderCopyAuthorizationList that the view model manager creates and takes back.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewSelectCylinderCopyAuthorizationList.xaml
    /// </summary>
    public partial class ViewSelectCylinderCopyAuthorizationList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectCylinderCopyAuthorizationList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCylinderCopyAuthorizationList>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Hand back the view model first, then clear DataContext, then dispose the base
            // window; this order matches every other view here.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

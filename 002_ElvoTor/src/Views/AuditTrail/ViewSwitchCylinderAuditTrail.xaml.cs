/*
 * Opens a movable window bound to a ViewModelSwitchAuditTrail, which the view model manager
 * creates in the constructor and takes back in Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSwitchCylinderAuditTrail.xaml
    /// </summary>
    public partial class ViewSwitchCylinderAuditTrail : CustomControls.Windows.MoveableWindow
    {
        public ViewSwitchCylinderAuditTrail()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSwitchAuditTrail>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The manager gets the view model back first. DataContext is then cleared so bindings
            // let go of it, and only after that does the base window dispose.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

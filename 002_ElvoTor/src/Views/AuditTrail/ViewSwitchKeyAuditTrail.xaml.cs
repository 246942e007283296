/*
 * Opens a movable window bound to a ViewModelSwitchAuditTrail, the same view model type the
 * cylinder audit-trail window uses. The manager creates it here and takes it back when the window
 * is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSwitchKeyAuditTrail.xaml
    /// </summary>
    public partial class ViewSwitchKeyAuditTrail : CustomControls.Windows.MoveableWindow
    {
        public ViewSwitchKeyAuditTrail()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSwitchAuditTrail>();
        }

        public override void Dispose()
        {
            // DataContext goes through a local because a property cannot be passed by ref; the
            // property is cleared separately afterwards.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Window for the audit trail options. The view model manager creates its view model after
 * InitializeComponent and sets it as DataContext. Dispose destroys that view model through the
 * manager, clears DataContext, then calls the base dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSelectAuditTrailOptions.xaml
    /// </summary>
    public partial class ViewSelectAuditTrailOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectAuditTrailOptions()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectAuditTrailOptions>();
        }

        public override void Dispose()
        {
            // DataContext is copied into a local because a property cannot be passed by ref to
            // DestroyViewModel.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Window for the key audit trail list. The constructor creates its view model through the view
 * model manager and sets it as DataContext. Dispose hands that view model to DestroyViewModel and
 * clears DataContext before the base dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewKeyAuditTrailList.xaml
    /// </summary>
    public partial class ViewKeyAuditTrailList : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyAuditTrailList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelKeyAuditTrailList>();
        }

        public override void Dispose()
        {
            // DataContext is copied into a local because DestroyViewModel takes a ref argument and
            // a property cannot be passed by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Window for the cylinder audit trail list. Its view model is made and destroyed through the view
 * model manager. The constructor sets that view model as DataContext after InitializeComponent.
 * Dispose returns it to DestroyViewModel and clears DataContext before the base dispose runs.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewCylinderAuditTrailList.xaml
    /// </summary>
    public partial class ViewCylinderAuditTrailList : CustomControls.Windows.MoveableWindow
    {
        public ViewCylinderAuditTrailList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderAuditTrailList>();
        }

        public override void Dispose()
        {
            // A property cannot be passed by ref, so DataContext goes through a local first.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

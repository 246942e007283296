/*
 * Window for choosing a cylinder side for an audit trail. It uses ViewModelSelectCylinderSide from
 * the cylinder view models, made through the view model manager. Dispose returns that view model
 * to the manager and clears DataContext before the base dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSelectAuditTrailCylinderSide.xaml
    /// </summary>
    public partial class ViewSelectAuditTrailCylinderSide : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectAuditTrailCylinderSide()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCylinderSide>();
        }

        public override void Dispose()
        {
            // DataContext goes through a local because DestroyViewModel takes a ref argument and a
            // property cannot be passed by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

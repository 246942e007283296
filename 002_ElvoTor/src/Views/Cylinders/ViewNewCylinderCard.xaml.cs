/*
 * Opens the window for a new cylinder card. It is bound to ViewModelCylinderCard, the same type
 * the existing-card window uses, so any new-versus-existing difference lies outside this class.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewNewCylinderCard.xaml
    /// </summary>
    public partial class ViewNewCylinderCard : CustomControls.Windows.MoveableWindow
    {
        public ViewNewCylinderCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Teardown runs in the usual order: manager, then DataContext, then base.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

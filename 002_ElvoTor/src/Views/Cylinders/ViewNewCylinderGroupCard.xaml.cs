/*
 * Opens the window for a new cylinder group card. It is bound to ViewModelCylinderGroupCard, the
 * same view model type as the existing-group card window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewNewCylinderGroupCard.xaml
    /// </summary>
    public partial class ViewNewCylinderGroupCard : CustomControls.Windows.MoveableWindow
    {
        public ViewNewCylinderGroupCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderGroupCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Return the view model before clearing DataContext, so the manager gets the object
            // bindings were using, then let the base dispose.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

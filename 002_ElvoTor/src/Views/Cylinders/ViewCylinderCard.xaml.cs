/*
 * Opens a movable window for a cylinder card, bound to a ViewModelCylinderCard made by the view
 * model manager; the new-cylinder window uses this same view model type.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewCylinderCard.xaml
    /// </summary>
    public partial class ViewCylinderCard : CustomControls.Windows.MoveableWindow
    {
        public ViewCylinderCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model is returned to the manager before the context is cleared and the base
            // window disposes.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

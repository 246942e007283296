/*
 * Opens a movable window for a cylinder group card, bound to a ViewModelCylinderGroupCard; the
 * new-group window shares this view model type.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewCylinderGroupCard.xaml
    /// </summary>
    public partial class ViewCylinderGroupCard : CustomControls.Windows.MoveableWindow
    {
        public ViewCylinderGroupCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderGroupCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // A property cannot go by ref, so a local copy is handed to the manager, and
            // DataContext is cleared after.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

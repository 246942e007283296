/*
 * Opens a movable window for entering several new cylinder cards at once, bound to a
 * ViewModelNewMultipleCylinderCard that the view model manager creates here and takes back on
 * Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Cylinders;

namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewNewMultipleCylinderCard.xaml
    /// </summary>
    public partial class ViewNewMultipleCylinderCard : CustomControls.Windows.MoveableWindow
    {
        public ViewNewMultipleCylinderCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewMultipleCylinderCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model goes back to the manager; the context is then emptied and the base
            // window disposed.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

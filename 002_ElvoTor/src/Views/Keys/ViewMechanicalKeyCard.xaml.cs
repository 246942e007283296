/*
 * Attaches a ViewModelMechanicalKeyCard from the IViewModelManager to this MoveableWindow for its
 * lifetime and returns it to the manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewMechanicalKeyCard.xaml
    /// </summary>
    public partial class ViewMechanicalKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewMechanicalKeyCard()
        {
            InitializeComponent();
            // Assigned after InitializeComponent so the elements built from XAML exist before they
            // inherit the view model.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMechanicalKeyCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

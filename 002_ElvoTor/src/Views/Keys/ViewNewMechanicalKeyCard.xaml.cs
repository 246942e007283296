/*
 * Binds this MoveableWindow to a ViewModelNewMechanicalKeyCard created by the IViewModelManager.
 * On Dispose it returns the view model to that manager, clears DataContext and disposes the base
 * window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewNewMechanicalKeyCard.xaml
    /// </summary>
    public partial class ViewNewMechanicalKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewNewMechanicalKeyCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewMechanicalKeyCard>();
        }

        public override void Dispose()
        {
            // A ref argument needs a variable, so DataContext is copied into dc before the manager
            // call.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

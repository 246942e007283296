/*
 * Gives this MoveableWindow a ViewModelNewMultipleMechanicalKeyCard from the IViewModelManager as
 * data context and hands it back to that manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewNewMultipleMechanicalKeyCard.xaml
    /// </summary>
    public partial class ViewNewMultipleMechanicalKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewNewMultipleMechanicalKeyCard()
        {
            InitializeComponent();
            // Resolved through ServiceLocator.Current after InitializeComponent, so the XAML
            // elements exist and the locator must already provide an IViewModelManager.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewMultipleMechanicalKeyCard>();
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

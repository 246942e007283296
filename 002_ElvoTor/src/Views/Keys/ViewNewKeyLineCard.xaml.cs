/*
 * Window code-behind whose ViewModelNewKeyLineCard is made by the IViewModelManager at
 * construction. Dispose destroys it through the manager before the base MoveableWindow is
 * disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewNewKeyLineCard.xaml
    /// </summary>
    public partial class ViewNewKeyLineCard : CustomControls.Windows.MoveableWindow
    {
        public ViewNewKeyLineCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewKeyLineCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Cleared after the manager call, whatever it left in dc, so the window's bindings no
            // longer reach the destroyed view model.
            DataContext = null;

            base.Dispose();
        }
    }
}

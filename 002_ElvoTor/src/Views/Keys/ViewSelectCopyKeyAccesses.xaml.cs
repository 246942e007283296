/*
 * Code-behind that takes a ViewModelSelectCopyKeyAccesses from the IViewModelManager when the
 * window is constructed. Dispose destroys it through the manager before the MoveableWindow base is
 * disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewSelectCopyKeyAccesses.xaml
    /// </summary>
    public partial class ViewSelectCopyKeyAccesses : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectCopyKeyAccesses()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectCopyKeyAccesses>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Nulled independently of dc so the window keeps no reference to the view model the
            // manager has destroyed.
            DataContext = null;

            base.Dispose();
        }
    }
}

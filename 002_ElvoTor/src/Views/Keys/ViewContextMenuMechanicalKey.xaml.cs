/*
 * Attaches a ViewModelContextMenuMechanicalKey, created by the IViewModelManager, to this
 * MoveableWindow and hands it back to that manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuMechanicalKey.xaml
    /// </summary>
    public partial class ViewContextMenuMechanicalKey : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuMechanicalKey()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuMechanicalKey>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            // Called only after the view model has been destroyed and detached, so base disposal
            // runs with no view model attached to the window.
            base.Dispose();
        }
    }
}

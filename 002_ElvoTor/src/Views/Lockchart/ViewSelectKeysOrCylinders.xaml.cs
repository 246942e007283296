/*
 * Creates a ViewModelSelectKeysOrCylinders through the IViewModelManager as this MoveableWindow's
 * data context. On Dispose it gives the view model back to the manager, clears DataContext and
 * disposes the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Lockchart;

namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewSelectKeysOrCylinders.xaml
    /// </summary>
    public partial class ViewSelectKeysOrCylinders : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectKeysOrCylinders()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectKeysOrCylinders>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Cleared after the manager call, whatever it left in dc, so bindings stop resolving
            // against the destroyed view model.
            DataContext = null;

            base.Dispose();
        }
    }
}

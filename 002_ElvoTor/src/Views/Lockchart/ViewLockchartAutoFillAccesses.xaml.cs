/*
 * Uses a ViewModelLockchartAutoFillAccesses created by the IViewModelManager as this
 * MoveableWindow's data context. Dispose returns it to the manager, clears DataContext and then
 * disposes the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Lockchart;

namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewLockchartAutoFillAccesses.xaml
    /// </summary>
    public partial class ViewLockchartAutoFillAccesses : CustomControls.Windows.MoveableWindow
    {
        public ViewLockchartAutoFillAccesses()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartAutoFillAccesses>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            // Runs last so the base window is disposed only after its view model has been
            // destroyed and detached.
            base.Dispose();
        }
    }
}

/*
 * Pairs this MoveableWindow with a ViewModelLockchartCKeys from the IViewModelManager for the
 * window's lifetime and releases it through that manager on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Lockchart;

namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewLockchartCKeys.xaml
    /// </summary>
    public partial class ViewLockchartCKeys : CustomControls.Windows.MoveableWindow
    {
        public ViewLockchartCKeys()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartCKeys>();
        }

        public override void Dispose()
        {
            // C# cannot pass the DataContext property by ref, so it is read into a local first.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

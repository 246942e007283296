/*
 * On construction this MoveableWindow asks the IViewModelManager for a
 * ViewModelSelectBrokenLostOptions and binds to it. On Dispose it gives the view model back to the
 * manager and detaches it.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectBrokenLostOptions.xaml
    /// </summary>
    public partial class ViewSelectBrokenLostOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectBrokenLostOptions()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectBrokenLostOptions>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The ref argument needs a variable, so DataContext is read into dc first; the
            // property is cleared separately below, whatever the call leaves in dc.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

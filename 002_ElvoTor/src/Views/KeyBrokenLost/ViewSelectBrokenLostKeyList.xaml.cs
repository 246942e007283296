/*
 * Uses a ViewModelSelectKeyBrokenLostKeyList from the IViewModelManager as this MoveableWindow's
 * data context. On Dispose it returns the view model to that manager, then clears DataContext and
 * disposes the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectBrokenLostKeyList.xaml
    /// </summary>
    public partial class ViewSelectBrokenLostKeyList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectBrokenLostKeyList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectKeyBrokenLostKeyList>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            // Kept last so the base window is disposed only once its view model has been destroyed
            // and detached.
            base.Dispose();
        }
    }
}

/*
 * Creates a ViewModelSelectKeyToMarkAsLostCard through the IViewModelManager as the data context
 * of this MoveableWindow. On Dispose it destroys the view model through that manager before the
 * base window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectKeyToMarkAsLostCard.xaml
    /// </summary>
    public partial class ViewSelectKeyToMarkAsLostCard : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectKeyToMarkAsLostCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectKeyToMarkAsLostCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Set to null after the manager call so the window's bindings no longer point at the
            // destroyed view model, independent of what the call did to dc.
            DataContext = null;

            base.Dispose();
        }
    }
}

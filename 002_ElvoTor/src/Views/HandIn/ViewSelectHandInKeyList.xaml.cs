/*
 * Pairs this MoveableWindow with a ViewModelSelectHandInKeyList. The IViewModelManager creates it
 * in the constructor and destroys it in Dispose, so the view model's lifetime follows the
 * window's.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandIn;

namespace ElvoTor.Views.HandIn
{
    /// <summary>
    /// Interaction logic for ViewSelectHandInKeyList.xaml
    /// </summary>
    public partial class ViewSelectHandInKeyList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectHandInKeyList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectHandInKeyList>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Cleared after the manager call regardless of what it left in dc, so the window's
            // bindings no longer resolve against the released view model.
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Gives this MoveableWindow a ViewModelBrokenLostCylinderList from the IViewModelManager as its
 * data context. On Dispose it returns the view model to that manager, clears the binding source
 * and disposes the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewBrokenLostCylinderList.xaml
    /// </summary>
    public partial class ViewBrokenLostCylinderList : CustomControls.Windows.MoveableWindow
    {
        public ViewBrokenLostCylinderList()
        {
            InitializeComponent();
            // The manager is resolved through ServiceLocator.Current at construction time, so the
            // locator must already provide an IViewModelManager.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelBrokenLostCylinderList>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

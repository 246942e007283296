/*
 * Binds this MoveableWindow to a ViewModelSupportCode created by the IViewModelManager and
 * releases it through the same manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.MigrateImportRestore;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewSupportCode.xaml
    /// </summary>
    public partial class ViewSupportCode : CustomControls.Windows.MoveableWindow
    {
        public ViewSupportCode()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSupportCode>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            // Called last, so base disposal runs only after the view model has been destroyed and
            // detached from the window.
            base.Dispose();
        }
    }
}

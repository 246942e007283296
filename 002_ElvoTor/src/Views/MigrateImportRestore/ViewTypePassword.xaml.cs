/*
 * Window code-behind whose DataContext is a ViewModelTypePassword made by the IViewModelManager.
 * Dispose hands the view model back to the manager before the base MoveableWindow is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.MigrateImportRestore;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewTypePassword.xaml
    /// </summary>
    public partial class ViewTypePassword : CustomControls.Windows.MoveableWindow
    {
        public ViewTypePassword()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelTypePassword>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Set to null apart from whatever the manager left in dc, so the window no longer
            // holds the destroyed view model.
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Gives this MoveableWindow a ViewModelMigrateImportRestore from the IViewModelManager at
 * construction. Dispose destroys it through the manager, clears DataContext and then disposes the
 * base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.MigrateImportRestore;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewMigrateImportRestore.xaml
    /// </summary>
    public partial class ViewMigrateImportRestore : CustomControls.Windows.MoveableWindow
    {
        public ViewMigrateImportRestore()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMigrateImportRestore>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The ref parameter needs a variable rather than a property, hence the local copy of
            // DataContext.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

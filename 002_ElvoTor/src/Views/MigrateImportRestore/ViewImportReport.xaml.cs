/*
 * Code-behind attaching a ViewModelImportReport from the IViewModelManager to this MoveableWindow,
 * and returning it to the manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.MigrateImportRestore;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewImportReport.xaml
    /// </summary>
    public partial class ViewImportReport : CustomControls.Windows.MoveableWindow
    {
        public ViewImportReport()
        {
            InitializeComponent();
            // The manager comes from ServiceLocator.Current, which must supply an
            // IViewModelManager when this window is constructed.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelImportReport>();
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

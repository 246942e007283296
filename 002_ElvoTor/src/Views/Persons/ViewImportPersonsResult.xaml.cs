/*
 * Window that gets a ViewModelImportPersonsResult from the service-located view-model manager as
 * its DataContext and hands it back to that manager when disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewImportPersonsResult.xaml
    /// </summary>
    public partial class ViewImportPersonsResult : CustomControls.Windows.MoveableWindow
    {
        public ViewImportPersonsResult()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelImportPersonsResult>();
        }

        public override void Dispose()
        {
            // DestroyViewModel needs a ref variable, so the value goes through a local and the
            // property is cleared on its own afterwards.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

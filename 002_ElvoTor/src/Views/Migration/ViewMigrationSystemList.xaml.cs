/*
 * Window bound to a ViewModelMigrationSystemList that the service-located view-model manager
 * creates on construction and destroys on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Migration;

namespace ElvoTor.Views.Migration
{
    /// <summary>
    /// Interaction logic for ViewMigrationSystemList.xaml
    /// </summary>
    public partial class ViewMigrationSystemList : CustomControls.Windows.MoveableWindow
    {
        public ViewMigrationSystemList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMigrationSystemList>();
        }

        public override void Dispose()
        {
            // A property cannot be passed by ref, so a local copy goes to DestroyViewModel and the
            // property is cleared separately.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

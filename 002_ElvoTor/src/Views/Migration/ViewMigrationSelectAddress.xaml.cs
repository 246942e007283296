/*
 * Attaches a ViewModelMigrationSelectAddress from the IViewModelManager to this MoveableWindow at
 * construction. On Dispose it returns the view model to that manager, clears DataContext and
 * disposes the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Migration;

namespace ElvoTor.Views.Migration
{
    /// <summary>
    /// Interaction logic for ViewMigrationSelectAddress.xaml
    /// </summary>
    public partial class ViewMigrationSelectAddress : CustomControls.Windows.MoveableWindow
    {
        public ViewMigrationSelectAddress()
        {
            InitializeComponent();
            // Follows InitializeComponent so the XAML elements exist before they inherit the view
            // model as data context.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMigrationSelectAddress>();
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

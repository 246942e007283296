/*
 * Pairs this MoveableWindow with a ViewModelMigrationSelectPhone from the IViewModelManager. It is
 * created in the constructor and returned to the manager in Dispose, after which DataContext is
 * cleared and the base window disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Migration;

namespace ElvoTor.Views.Migration
{
    /// <summary>
    /// Interaction logic for ViewMigrationSelectPhone.xaml
    /// </summary>
    public partial class ViewMigrationSelectPhone : CustomControls.Windows.MoveableWindow
    {
        public ViewMigrationSelectPhone()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMigrationSelectPhone>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Cleared after the manager call whatever it left in dc, so bindings in the window
            // stop reaching the destroyed view model.
            DataContext = null;

            base.Dispose();
        }
    }
}

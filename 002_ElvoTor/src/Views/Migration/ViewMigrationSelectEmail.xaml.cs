/*
 * Uses a ViewModelMigrationSelectEmail created by the IViewModelManager as this MoveableWindow's
 * data context and destroys it through that manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Migration;

namespace ElvoTor.Views.Migration
{
    /// <summary>
    /// Interaction logic for ViewMigrationSelectEmail.xaml
    /// </summary>
    public partial class ViewMigrationSelectEmail : CustomControls.Windows.MoveableWindow
    {
        public ViewMigrationSelectEmail()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMigrationSelectEmail>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // DataContext is copied into dc first because C# cannot pass a property by ref.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

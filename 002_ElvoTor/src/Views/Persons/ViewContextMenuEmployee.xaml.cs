/*
 * Window bound to a ViewModelContextMenuPerson, the same view-model type ViewContextMenuVisitor
 * binds, created through the service-located view-model manager and returned to it on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewContextMenuEmployee.xaml
    /// </summary>
    public partial class ViewContextMenuEmployee : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuEmployee()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuPerson>();
        }

        public override void Dispose()
        {
            // DestroyViewModel takes a ref argument, which a property cannot supply, so the
            // DataContext value goes in a local.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

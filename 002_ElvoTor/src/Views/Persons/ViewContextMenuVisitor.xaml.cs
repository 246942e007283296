/*
 * Window bound to a ViewModelContextMenuPerson, shared with ViewContextMenuEmployee, that the
 * view-model manager creates at construction and destroys on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewContextMenuVisitor.xaml
    /// </summary>
    public partial class ViewContextMenuVisitor : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuVisitor()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuPerson>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Cleared on the property itself, since the ref call above only received a local copy
            // of it.
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Binds this MoveableWindow to a ViewModelContextMenuKeyGroup made by the IViewModelManager. On
 * Dispose it returns the view model to the manager, clears DataContext and disposes the base
 * window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuKeyGroup.xaml
    /// </summary>
    public partial class ViewContextMenuKeyGroup : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuKeyGroup()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuKeyGroup>();
        }

        public override void Dispose()
        {
            // A local is required because C# cannot pass the DataContext property by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

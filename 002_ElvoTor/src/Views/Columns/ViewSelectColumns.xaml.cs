/*
 * Opens a movable window for choosing columns, bound to a ViewModelSelectColumns that the view
 * model manager creates here and takes back when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Columns;

namespace ElvoTor.Views.Columns
{
    /// <summary>
    /// Interaction logic for ViewSelectColumns.xaml
    /// </summary>
    public partial class ViewSelectColumns : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectColumns()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectColumns>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // A local is needed for the by-ref call; the property itself is cleared on the next
            // line, before base disposal.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

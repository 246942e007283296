/*
 * Opens a movable window listing event logs, bound to a ViewModelEventLogs that the view model
 * manager creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Events;

namespace ElvoTor.Views.Events
{
    /// <summary>
    /// Interaction logic for ViewEventLogs.xaml
    /// </summary>
    public partial class ViewEventLogs : CustomControls.Windows.MoveableWindow
    {
        public ViewEventLogs()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelEventLogs>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // A local copy goes by ref to the manager, then DataContext is cleared ahead of base
            // disposal.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Opens a movable window with a person's event logs, bound to a ViewModelPersonEventLogs that the
 * view model manager makes in the constructor and takes back on disposal.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Events;

namespace ElvoTor.Views.Events
{
    /// <summary>
    /// Interaction logic for ViewPersonEventLogs.xaml
    /// </summary>
    public partial class ViewPersonEventLogs : CustomControls.Windows.MoveableWindow
    {
        public ViewPersonEventLogs()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelPersonEventLogs>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The usual teardown order applies: manager first, then DataContext, then the base
            // window.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

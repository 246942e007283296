/*
 * Binds this MoveableWindow to a ViewModelLockchartReportSettings obtained from the
 * IViewModelManager at construction, and destroys it through that manager when the window is
 * disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Lockchart;

namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewLockchartReportSettings.xaml
    /// </summary>
    public partial class ViewLockchartReportSettings : CustomControls.Windows.MoveableWindow
    {
        public ViewLockchartReportSettings()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML elements already exist when they pick up
            // the view model as inherited data context.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLockchartReportSettings>();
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

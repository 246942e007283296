/*
 * Window that gets a ViewModelSelectReportOptions as DataContext from the service-located
 * view-model manager after InitializeComponent, and returns it to that manager when disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Reports;

namespace ElvoTor.Views.Reports
{
    /// <summary>
    /// Interaction logic for ViewSelectReportOptions.xaml
    /// </summary>
    public partial class ViewSelectReportOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectReportOptions()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectReportOptions>();
        }

        public override void Dispose()
        {
            // DestroyViewModel takes a ref variable, which DataContext as a property cannot be, so
            // a local carries its value.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

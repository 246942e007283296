/*
 * Window bound to a ViewModelReport that the view-model manager, resolved through the service
 * locator, creates on construction and destroys on Dispose before the base window disposes.
 */
namespace ElvoTor.Views.Reports
{
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.Reports;

    /// <summary>
    /// Interaction logic for ViewReport.xaml
    /// </summary>
    public partial class ViewReport : MoveableWindow
    {
        public ViewReport()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelReport>();
        }

        public override void Dispose()
        {
            // A property cannot be passed by ref, hence this local.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Opens a movable window for licence features, bound to a ViewModelLicenseFeatures that the view
 * model manager creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewLicenseFeatures.xaml
    /// </summary>
    public partial class ViewLicenseFeatures : CustomControls.Windows.MoveableWindow
    {
        public ViewLicenseFeatures()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelLicenseFeatures>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model is returned before DataContext is cleared and before the base window
            // disposes.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Window bound to a ViewModelElectronicKeyRevalidationSettings: the service-located view-model
 * manager creates it once the XAML is initialised and destroys it on Dispose, after which the base
 * window disposes.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Remote;

namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyRevalidationSettings.xaml
    /// </summary>
    public partial class ViewElectronicKeyRevalidationSettings : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyRevalidationSettings()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelElectronicKeyRevalidationSettings>();
        }

        public override void Dispose()
        {
            // DataContext is a property, so its value reaches DestroyViewModel by ref through a
            // local.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

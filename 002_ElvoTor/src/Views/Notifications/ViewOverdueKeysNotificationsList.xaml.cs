/*
 * Window that takes a ViewModelOverdueKeysNotificationsList from the view-model manager as
 * DataContext after its XAML is loaded, and gives it back to that manager when disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Notifications;

namespace ElvoTor.Views.Notifications
{
    /// <summary>
    /// Interaction logic for ViewOverdueKeysNotificationsList.xaml
    /// </summary>
    public partial class ViewOverdueKeysNotificationsList : CustomControls.Windows.MoveableWindow
    {
        public ViewOverdueKeysNotificationsList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelOverdueKeysNotificationsList>();
        }

        public override void Dispose()
        {
            // DataContext, being a property, cannot go by ref, so its value travels in a local and
            // the property is cleared separately.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

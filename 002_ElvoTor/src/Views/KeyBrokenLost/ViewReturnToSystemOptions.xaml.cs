/*
 * Ties a ViewModelReturnToSystemOptions, created by the IViewModelManager, to this MoveableWindow
 * for the window's lifetime. Dispose destroys it through the same manager before disposing the
 * base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewReturnToSystemOptions.xaml
    /// </summary>
    public partial class ViewReturnToSystemOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewReturnToSystemOptions()
        {
            InitializeComponent();
            // Set after InitializeComponent so the elements built from XAML exist before they
            // inherit the view model as data context.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelReturnToSystemOptions>();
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

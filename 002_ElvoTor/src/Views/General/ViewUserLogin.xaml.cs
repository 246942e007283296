/*
 * Code-behind for a MoveableWindow. On construction it takes a ViewModelUserLogin from the shared
 * IViewModelManager as its data context. On disposal it returns that view model to the manager
 * before the base window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewUserLogin.xaml
    /// </summary>
    public partial class ViewUserLogin : CustomControls.Windows.MoveableWindow
    {
        public ViewUserLogin()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelUserLogin>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // A local copy is needed because C# cannot pass the DataContext property by ref.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

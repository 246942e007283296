/*
 * Window for setting a user's rights that gets a ViewModelSetUserRights from the view model
 * manager as its DataContext and destroys it through the same manager in Dispose.
 */
using System.Windows;
using ElvoTor.Globalization;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Views.Users;

namespace ElvoTor.Views.Users
{
    /// <summary>
    /// Interaction logic for ViewSetUserRights.xaml
    /// </summary>
    public partial class ViewSetUserRights : CustomControls.Windows.MoveableWindow
    {
        public ViewSetUserRights()
        {
            InitializeComponent();
            // ServiceLocator is written with its namespace because Utils.DependencyInjection is
            // not imported here.
            DataContext = Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSetUserRights>();
        }

        public override void Dispose()
        {
            // A local copy is needed because DestroyViewModel takes its argument by ref and a
            // property cannot be passed that way.
            var dc = DataContext;
            Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc); dc = null;
            DataContext = null;

            base.Dispose();
        }
    }
}

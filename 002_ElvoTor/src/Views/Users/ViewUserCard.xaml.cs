/*
 * Card window for a user that gets a ViewModelUserCard from the view model manager as its
 * DataContext and returns that view model to the manager in Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Users;

namespace ElvoTor.Views.Users
{
    /// <summary>
    /// Interaction logic for ViewUserCard.xaml
    /// </summary>
    public partial class ViewUserCard : CustomControls.Windows.MoveableWindow
    {
        public ViewUserCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelUserCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc); dc = null;
            // Clearing DataContext detaches the window's bindings from the view model that was
            // just destroyed, before the base class disposes the window.
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Card window for a system that gets a ViewModelSystemCard from the view model manager as its
 * DataContext and returns it to that manager in Dispose before the base window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Systems;

namespace ElvoTor.Views.Systems
{
    /// <summary>
    /// Interaction logic for ViewSystemCard.xaml
    /// </summary>
    public partial class ViewSystemCard : CustomControls.Windows.MoveableWindow
    {
        public ViewSystemCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSystemCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc); dc = null;
            // Clearing DataContext detaches the window's bindings from the view model that was
            // just handed back.
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Window that takes a ViewModelControllerCard from the view-model manager as DataContext and
 * returns it to the same manager on Dispose, ahead of the base window's own disposal.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Remote;

namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewControllerCard.xaml
    /// </summary>
    public partial class ViewControllerCard : CustomControls.Windows.MoveableWindow
    {
        public ViewControllerCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelControllerCard>();
        }

        public override void Dispose()
        {
            // A local is required because a ref argument cannot be a property.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

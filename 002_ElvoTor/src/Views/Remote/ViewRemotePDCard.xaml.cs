/*
 * Window whose DataContext is a ViewModelRemotePDCard created by the view-model manager and handed
 * back to it on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Remote;

namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewRemotePDCard.xaml
    /// </summary>
    public partial class ViewRemotePDCard : CustomControls.Windows.MoveableWindow
    {
        public ViewRemotePDCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelRemotePDCard>();
        }

        public override void Dispose()
        {
            // The ref call only sees this local, so the property is cleared on its own afterwards.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

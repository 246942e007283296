/*
 * Opens a movable window for a DST card, bound to a ViewModelDSTCard that the view model manager
 * creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.DST;

namespace ElvoTor.Views.DST
{
    /// <summary>
    /// Interaction logic for ViewDSTCard.xaml
    /// </summary>
    public partial class ViewDSTCard : CustomControls.Windows.MoveableWindow
    {
        public ViewDSTCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelDSTCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Return the view model, clear DataContext, then dispose the base window.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

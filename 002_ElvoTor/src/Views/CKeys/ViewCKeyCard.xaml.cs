/*
 * Opens a movable window for a CKey card, bound to a ViewModelCKeyCard that the view model manager
 * makes on construction and takes back on disposal.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.CKeys;

namespace ElvoTor.Views.CKeys
{
    /// <summary>
    /// Interaction logic for ViewCKeyCard.xaml
    /// </summary>
    public partial class ViewCKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewCKeyCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCKeyCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model is handed back before DataContext is cleared and before the base
            // window disposes.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Binds this MoveableWindow to a ViewModelElectronicKeyValidityCard created by the
 * IViewModelManager at construction. On Dispose it destroys the view model through that manager,
 * clears DataContext and then disposes the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyValidityCard.xaml
    /// </summary>
    public partial class ViewElectronicKeyValidityCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyValidityCard()
        {
            InitializeComponent();
            // The manager is resolved through ServiceLocator.Current, which must supply an
            // IViewModelManager by the time the window is built.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelElectronicKeyValidityCard>();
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

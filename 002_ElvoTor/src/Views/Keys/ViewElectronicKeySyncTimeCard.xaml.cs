/*
 * Uses a ViewModelElectronicKeySyncTimeCard from the IViewModelManager as this MoveableWindow's
 * data context and releases it through the same manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeySyncTimeCard.xaml
    /// </summary>
    public partial class ViewElectronicKeySyncTimeCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeySyncTimeCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelElectronicKeySyncTimeCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Nulled after the manager call regardless of what it left in dc, so bindings in the
            // window stop resolving against the destroyed view model.
            DataContext = null;

            base.Dispose();
        }
    }
}

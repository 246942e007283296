/*
 * Gets a ViewModelElectronicKeyCard from the IViewModelManager for this MoveableWindow's data
 * context when constructed. Dispose returns it to the manager before the base window disposes.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyCard.xaml
    /// </summary>
    public partial class ViewElectronicKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelElectronicKeyCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // DataContext is read into dc first because a property cannot be a ref argument.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Code-behind pairing this MoveableWindow with a ViewModelElectronicKeyScheduleCard. The
 * IViewModelManager creates it at construction and destroys it on Dispose, after which DataContext
 * is cleared and the base window disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyScheduleCard.xaml
    /// </summary>
    public partial class ViewElectronicKeyScheduleCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyScheduleCard()
        {
            InitializeComponent();
            // Follows InitializeComponent so the XAML elements exist when they inherit this view
            // model.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelElectronicKeyScheduleCard>();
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

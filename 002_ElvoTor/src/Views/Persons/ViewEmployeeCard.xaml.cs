/*
 * Window bound to a ViewModelPersonCard, the same type ViewVisitorCard uses, which the view-model
 * manager creates after the XAML is initialised and destroys on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewEmployeeCard.xaml
    /// </summary>
    public partial class ViewEmployeeCard : CustomControls.Windows.MoveableWindow
    {
        public ViewEmployeeCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelPersonCard>();
        }

        public override void Dispose()
        {
            // The ref argument must be a variable, not the DataContext property, hence the local.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

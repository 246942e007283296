/*
 * Window bound to a ViewModelPersonCard, shared with ViewEmployeeCard, created by the view-model
 * manager on construction and destroyed by it on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewVisitorCard.xaml
    /// </summary>
    public partial class ViewVisitorCard : CustomControls.Windows.MoveableWindow
    {
        public ViewVisitorCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelPersonCard>();
        }

        public override void Dispose()
        {
            // A local is used because a property cannot be passed by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

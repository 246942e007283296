/*
 * Creates a ViewModelKeyLineCard through the IViewModelManager as this MoveableWindow's data
 * context. Dispose destroys it through the manager, clears DataContext and disposes the base
 * window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewKeyLineCard.xaml
    /// </summary>
    public partial class ViewKeyLineCard : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyLineCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelKeyLineCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            // Last step, so base disposal happens only after the view model is released and
            // detached.
            base.Dispose();
        }
    }
}

/*
 * Binds this MoveableWindow to a ViewModelSelectHandInCKeyList obtained from the IViewModelManager
 * when constructed, and releases it through the same manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandIn;

namespace ElvoTor.Views.HandIn
{
    /// <summary>
    /// Interaction logic for ViewSelectHandInCKeyList.xaml
    /// </summary>
    public partial class ViewSelectHandInCKeyList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectHandInCKeyList()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML elements already exist when the view
            // model becomes their inherited data context.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectHandInCKeyList>();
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

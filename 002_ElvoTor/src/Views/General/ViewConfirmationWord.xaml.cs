/*
 * Opens a movable window asking for a confirmation word, bound to a ViewModelConfirmationWord that
 * the view model manager creates here and takes back on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.General;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewConfirmationWord.xaml
    /// </summary>
    public partial class ViewConfirmationWord : CustomControls.Windows.MoveableWindow
    {
        public ViewConfirmationWord()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelConfirmationWord>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The view model returns to the manager before the context is cleared and the base
            // window disposes.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

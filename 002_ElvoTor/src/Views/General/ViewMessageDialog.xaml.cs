/*
 * Opens a movable message dialog bound to a ViewModelMessageDialog, which the view model manager
 * creates in the constructor and takes back when the dialog is disposed.
 */
namespace ElvoTor.Views.General
{
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.General;

    /// <summary>
    /// Interaction logic for ViewMessageDialog.xaml
    /// </summary>
    public partial class ViewMessageDialog : MoveableWindow
    {
        public ViewMessageDialog()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMessageDialog>();
        }

        public override void Dispose()
        {
            // The view model goes back to the manager, then DataContext is cleared, then the base
            // window disposes.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

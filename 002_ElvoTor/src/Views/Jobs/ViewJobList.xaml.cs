/*
 * Window whose ViewModelJobList comes from the IViewModelManager. A Loaded handler fires the view
 * model's WindowLoaded command, and Dispose returns the view model to the manager before the base
 * MoveableWindow disposes.
 */
using System.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Jobs;

namespace ElvoTor.Views.Jobs
{
    /// <summary>
    /// Interaction logic for ViewJobList.xaml: the job lists are loaded once the dialog is loaded.
    /// </summary>
    public partial class ViewJobList : CustomControls.Windows.MoveableWindow
    {
        public ViewJobList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelJobList>();

            // Loaded is raised after construction, once the window is laid out, so the DataContext
            // set above is already in place when the handler runs.
            Loaded += ViewJobList_Loaded;
        }

        /// <summary>
        /// The cast assumes DataContext is still a ViewModelJobList, and the command is executed
        /// with a null parameter.
        /// </summary>
        private void ViewJobList_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModelJobList)DataContext).WindowLoaded.Execute(null);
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

/*
 * Window whose DataContext is a ViewModelSelectScheduleTemplateList created by the view-model
 * manager found through the service locator; Dispose gives it back to that manager, then disposes
 * the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.ScheduleTemplates;

namespace ElvoTor.Views.ScheduleTemplates
{
    /// <summary>
    /// Interaction logic for ViewSelectScheduleTemplateList.xaml
    /// </summary>
    public partial class ViewSelectScheduleTemplateList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectScheduleTemplateList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectScheduleTemplateList>();
        }

        public override void Dispose()
        {
            // Local copy, as a property cannot be passed by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

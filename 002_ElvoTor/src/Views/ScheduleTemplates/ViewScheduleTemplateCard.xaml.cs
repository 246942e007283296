/*
 * Window code-behind that takes a ViewModelScheduleTemplateCard from the view model manager when
 * constructed and hands it back to the same manager in Dispose, so the view model lives only as
 * long as the window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.ScheduleTemplates;

namespace ElvoTor.Views.ScheduleTemplates
{
    /// <summary>
    /// Interaction logic for ViewScheduleTemplateCard.xaml
    /// </summary>
    public partial class ViewScheduleTemplateCard : CustomControls.Windows.MoveableWindow
    {
        public ViewScheduleTemplateCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelScheduleTemplateCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // DataContext is a property and cannot be passed by ref, so it is copied to a local
            // first and the local is cleared after the call.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc); dc = null;
            DataContext = null;

            base.Dispose();
        }
    }
}

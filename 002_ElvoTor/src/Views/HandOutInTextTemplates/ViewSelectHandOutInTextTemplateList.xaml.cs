/*
 * Creates a ViewModelSelectHandOutInTextTemplateList through the IViewModelManager when the window
 * is built and uses it as the DataContext. Dispose hands the view model back to the manager,
 * clears the DataContext and then lets MoveableWindow dispose itself.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandOutInTextTemplates;

namespace ElvoTor.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Interaction logic for ViewSelectHandOutInTextTemplateList.xaml
    /// </summary>
    public partial class ViewSelectHandOutInTextTemplateList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectHandOutInTextTemplateList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectHandOutInTextTemplateList>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            // Called last so the base window is disposed only after its view model has been
            // released and detached.
            base.Dispose();
        }
    }
}

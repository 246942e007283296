/*
 * Window code-behind that gets a ViewModelHandOutInTextTemplateCard from the IViewModelManager
 * located through ServiceLocator.Current at construction. Dispose gives it back to that manager
 * before the MoveableWindow base is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.HandOutInTextTemplates;

namespace ElvoTor.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Interaction logic for ViewHandOutInTextTemplateCard.xaml
    /// </summary>
    public partial class ViewHandOutInTextTemplateCard : CustomControls.Windows.MoveableWindow
    {
        public ViewHandOutInTextTemplateCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelHandOutInTextTemplateCard>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Passed as a local because a property such as DataContext cannot be a ref argument in
            // C#.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

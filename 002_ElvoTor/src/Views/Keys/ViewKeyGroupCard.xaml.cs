/*
 * Code-behind giving this MoveableWindow a ViewModelKeyGroupCard from the IViewModelManager and
 * handing it back to that manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewKeyGroupCard.xaml
    /// </summary>
    public partial class ViewKeyGroupCard : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyGroupCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelKeyGroupCard>();
        }

        public override void Dispose()
        {
            // Copied to a local because C# allows no ref argument on a property such as
            // DataContext.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

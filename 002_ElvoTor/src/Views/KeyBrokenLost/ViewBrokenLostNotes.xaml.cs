/*
 * Code-behind that attaches a ViewModelBrokenLostNotes, built by the IViewModelManager, to this
 * MoveableWindow and hands it back to the manager when the window is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewBrokenLostNotes.xaml
    /// </summary>
    public partial class ViewBrokenLostNotes : CustomControls.Windows.MoveableWindow
    {
        public ViewBrokenLostNotes()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelBrokenLostNotes>();
        }

        public override void Dispose()
        {
            // DataContext goes into a local so it can be passed by ref, which C# does not allow
            // for properties.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Nulled afterwards so bindings in the window stop resolving against the released view
            // model.
            DataContext = null;

            base.Dispose();
        }
    }
}

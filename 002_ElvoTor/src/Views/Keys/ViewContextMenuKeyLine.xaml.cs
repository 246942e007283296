/*
 * Window code-behind whose DataContext is a ViewModelContextMenuKeyLine from the
 * IViewModelManager. Dispose releases that view model through the manager before the base
 * MoveableWindow is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;

namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuKeyLine.xaml
    /// </summary>
    public partial class ViewContextMenuKeyLine : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuKeyLine()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuKeyLine>();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            // Cleared independently of dc so the window no longer holds the view model after the
            // manager has destroyed it.
            DataContext = null;

            base.Dispose();
        }
    }
}

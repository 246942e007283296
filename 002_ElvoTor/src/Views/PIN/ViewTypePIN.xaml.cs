/*
 * Window for ViewModelTypePIN: the view-model manager creates it as DataContext once the XAML is
 * initialised and destroys it on Dispose, before the base window disposes.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.PIN;

namespace ElvoTor.Views.PIN
{
    /// <summary>
    /// Interaction logic for ViewTypePIN.xaml
    /// </summary>
    public partial class ViewTypePIN : CustomControls.Windows.MoveableWindow
    {
        public ViewTypePIN()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelTypePIN>();
        }

        public override void Dispose()
        {
            // A local is needed because a property cannot be passed by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

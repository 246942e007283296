/*
 * Window whose DataContext is a ViewModelDuplicateRecordOptions obtained from the view-model
 * manager through the service locator; Dispose returns it to that manager and then disposes the
 * base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;

namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewDuplicateRecordOptions.xaml
    /// </summary>
    public partial class ViewDuplicateRecordOptions : CustomControls.Windows.MoveableWindow
    {
        public ViewDuplicateRecordOptions()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelDuplicateRecordOptions>();
        }

        public override void Dispose()
        {
            // Local copy because DataContext is a property and cannot be passed by ref.
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

/*
 * Window that shows the system list. Its constructor creates a ViewModelSystemList through the
 * view model manager and attaches a ListDataLoadedListener to DataGridView for the Systems entity
 * type. Dispose destroys the view model, then disposes the listener, then the base window.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Systems;
using System;

namespace ElvoTor.Views.Systems
{
    /// <summary>
    /// Interaction logic for ViewSystemList.xaml
    /// </summary>
    public partial class ViewSystemList : CustomControls.Windows.MoveableWindow
    {
        //Listens to if the data has been loaded and synchronizes
        private CustomControls.Utils.ListDataLoadedListener gridDataLoadedListener;

        public ViewSystemList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSystemList>();
            gridDataLoadedListener = new CustomControls.Utils.ListDataLoadedListener(DataGridView, ListEntityType.Systems);

            // Keeps the window above others while it first appears; OnContentRendered turns this
            // off once the content has been drawn, so the window is not pinned on top afterwards.
            Topmost = true;
        }

        ~ViewSystemList()
        {
        }

        protected override void OnContentRendered(EventArgs e)
        {
            Topmost = false;
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc); dc = null;
            DataContext = null;

            // The listener was created in the constructor and is owned by this window, so it is
            // released here.
            gridDataLoadedListener.Dispose();

            base.Dispose();
        }
    }
}

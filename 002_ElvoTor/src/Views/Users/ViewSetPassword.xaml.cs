/*
 * Password-setting window that takes a ViewModelSetPassword from the view model manager, activates
 * itself once loaded, and asks the view manager to close it when Escape is pressed. Dispose
 * returns the view model to the manager before the base window is disposed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElvoTor.Globalization;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Users;

namespace ElvoTor.Views.Users
{
    /// <summary>
    /// Interaction logic for ViewSetPassword.xaml
    /// </summary>
    public partial class ViewSetPassword : CustomControls.Windows.MoveableWindow
    {
        public ViewSetPassword()
        {
            //Graphically initialize the view
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSetPassword>();
            
            // Activating on Loaded brings the window to the foreground as soon as it is shown.
            Loaded += ViewTypePIN_Loaded;
            // PreviewKeyDown tunnels from the window down to its children, so Escape is seen here
            // even while a focused child control has the keyboard.
            PreviewKeyDown += ViewSetPassword_PreviewKeyDown;
        }

        private void ViewSetPassword_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The view manager is asked to close the view named by the localized set-password
                // caption text, not this instance directly.
                ServiceLocator.Current.GetService<IViewManager>().CloseView(strings.UI_SET_PASSWORD_CAPTION_TXT);
            }
        }

        private void ViewTypePIN_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }

        public override void Dispose()
        {
            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc); dc = null;
            DataContext = null;

            base.Dispose();
        }
    }
}

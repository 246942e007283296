/*
 * Shows the splash window, bound to a ViewModelStart from the view model manager. As soon as its
 * content has been drawn, it stores an OK SplashResultParameter with the parameter manager and
 * closes itself through CloseViewCommand using its own ViewID. Dispose then returns the view model
 * to the manager.
 */
namespace ElvoTor.Views.General
{
    using System;
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Managers.Views.Commands;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Parameters.Splash;
    using ElvoTor.Types.Splash;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.General;

    /// <summary>
    /// Interaction logic for ViewSplash.xaml: shown while the program starts, it closes once drawn
    /// and leaves its result for the splash actions.
    /// </summary>
    public partial class ViewSplash : MoveableWindow
    {
        public ViewSplash()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelStart>();

            // ContentRendered is raised after the window's content is first drawn, so the splash
            // is visible before it closes.
            ContentRendered += ViewSplash_ContentRendered;
        }

        private void ViewSplash_ContentRendered(object sender, EventArgs e)
        {
            // The result is stored before the close command runs, so it is already there when the
            // view closes. This handler only ever stores OK.
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new SplashResultParameter(SplashResult.OK));

            // Closing goes through the view command with this window's ViewID rather than calling
            // Close directly.
            new CloseViewCommand().Execute(new CloseViewCommandParams(ViewID));
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // Runs when the window is disposed after the close, handing ViewModelStart back before
            // DataContext is cleared.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}

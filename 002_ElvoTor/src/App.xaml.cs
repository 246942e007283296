namespace ElvoTor
{
    using System.Windows;
    using ElvoTor.AppFlow;

    /// <summary>
    /// The program: hands its start to the AppController.
    /// </summary>
    public partial class App : Application
    {
        #region Protected Methods
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            new AppController().Start();

            if (MainWindow == null)
            {
                Shutdown();
            }
        }
        #endregion
    }
}

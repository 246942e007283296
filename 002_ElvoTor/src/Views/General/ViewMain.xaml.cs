using System.Windows;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewMain.xaml: the main window of the program, that holds its
    /// fragments and tells them when its size changes.
    /// </summary>
    public partial class ViewMain : CustomControls.Windows.MoveableWindow
    {
        public ViewMain()
        {
            InitializeComponent();

            SizeChanged += ViewMain_SizeChanged;
        }

        private void ViewMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ServiceLocator.Current.GetService<IMessageManager>().Process(new MainWindowSizeChangedMessage(this, e.NewSize));
        }
    }
}

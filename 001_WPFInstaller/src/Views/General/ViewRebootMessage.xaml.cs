/*
 * Defines a reboot notice window whose only behaviour is closing when its OK button is clicked.
 */
using System.Windows;

namespace WPFInstaller.Views.General
{
    /// <summary>
    /// Interaction logic for ViewRebootMessage.xaml
    /// </summary>
    public partial class ViewRebootMessage : ElvoTor.CustomControls.Windows.MoveableWindow
    {
        public ViewRebootMessage()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

/*
 * Handles the licence window's two buttons. Accept stores an OK MessageDialogResultParameter in
 * the shared parameter manager and closes the window. Cancel does the same with a Cancel result.
 * Whoever opened the window reads the choice from that parameter.
 */
using System.Windows;
using ElvoTor.Managers.MessageDialogs.Parameters;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace WPFInstaller.Views.General
{
    /// <summary>
    /// Interaction logic for ViewEULA.xaml: the button chosen goes back to the installer manager as
    /// a MessageDialogResultParameter.
    /// </summary>
    public partial class ViewEULA : ElvoTor.CustomControls.Windows.MoveableWindow
    {
        public ViewEULA()
        {
            InitializeComponent();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            // The result is stored before Close is called, so it is already in the parameter
            // manager when the window closes.
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new MessageDialogResultParameter(MessageDialogButtonType.OK));
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new MessageDialogResultParameter(MessageDialogButtonType.Cancel));
            Close();
        }
    }
}

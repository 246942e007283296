using System;
using System.IO;
using System.Windows;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using WPFInstaller.Parameters;

namespace WPFInstaller.Views.General
{
    /// <summary>
    /// Interaction logic for ViewSelectInstallLocation.xaml: the folder confirmed with OK goes back
    /// to the installer manager as a SelectedPathResultParameter.
    /// </summary>
    public partial class ViewSelectInstallLocation : ElvoTor.CustomControls.Windows.MoveableWindow
    {
        public ViewSelectInstallLocation()
        {
            InitializeComponent();
            PathTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "ElvoTor");
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new SelectedPathResultParameter(PathTextBox.Text));
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

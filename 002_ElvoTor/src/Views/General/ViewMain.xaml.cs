using System.Windows;
using System.Windows.Controls;
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Fragments.Keys;
using ElvoTor.Fragments.Persons;
using ElvoTor.Fragments.Settings;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Main;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.General
{
    /// <summary>
    /// Interaction logic for ViewMain.xaml: the main window of the program, that holds its
    /// fragments, one a tab, and tells them when its size changes.
    /// </summary>
    public partial class ViewMain : CustomControls.Windows.MoveableWindow
    {
        public ViewMain()
        {
            InitializeComponent();
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<ChangeMenuMessage>(ChangeMenuMessage_Received, true);

            PersonsTab.Content = new FragmentPersonList(nameof(FragmentPersonList));
            KeysInPossessionTab.Content = new FragmentKeysInPossessionList(nameof(FragmentKeysInPossessionList));
            SettingsTab.Content = new FragmentSettings(nameof(FragmentSettings));

            SizeChanged += ViewMain_SizeChanged;
        }

        private void ViewMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ServiceLocator.Current.GetService<IMessageManager>().Process(new MainWindowSizeChangedMessage(this, e.NewSize));
        }

        public override void Dispose()
        {
            foreach (TabItem tab in FragmentsTabControl.Items)
            {
                (tab.Content as Fragment)?.Dispose();
                tab.Content = null;
            }

            ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<ChangeMenuMessage>(ChangeMenuMessage_Received);

            base.Dispose();
        }

        private void ChangeMenuMessage_Received(ChangeMenuMessage message)
        {
            foreach (TabItem tab in FragmentsTabControl.Items)
            {
                if ((tab.Header as string) == message.Menu)
                {
                    tab.IsSelected = true;
                }
            }
        }
    }
}

/*
 * Builds the main window: a tab control whose tabs each hold one fragment, created in the
 * constructor. Whenever the selected tab changes, or a ChangeMenuMessage names a tab, the selected
 * tab's fragment is put into the ApplicationNavigation slot of the fragment manager and its view
 * model is told it was activated. Size changes go out as MainWindowSizeChangedMessage. Dispose
 * disposes every fragment, drops the subscription and returns the main view model to the manager.
 */
using System.Windows;
using System.Windows.Controls;
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Fragments.Cylinders;
using ElvoTor.Fragments.Keys;
using ElvoTor.Fragments.Lockchart;
using ElvoTor.Fragments.Persons;
using ElvoTor.Fragments.Settings;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.Main;
using ElvoTor.Messages.Windows;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Views.General;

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
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelMain>();
            // Subscribed for the window's lifetime and undone in Dispose.
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<ChangeMenuMessage>(ChangeMenuMessage_Received, true);

            // Each fragment is given its own class name as its name argument.
            PersonsTab.Content = new FragmentPersonList(nameof(FragmentPersonList));
            KeysTab.Content = new FragmentKeyList(nameof(FragmentKeyList));
            CylindersTab.Content = new FragmentCylinderList(nameof(FragmentCylinderList));
            LockchartTab.Content = new FragmentLockchart(nameof(FragmentLockchart));
            RemoteTab.Content = new Fragments.Remote.FragmentRemoteList(nameof(Fragments.Remote.FragmentRemoteList));
            SettingsTab.Content = new FragmentSettings(nameof(FragmentSettings));
            GeneralSettingsTab.Content = new FragmentGeneralSettings(nameof(FragmentGeneralSettings));
            // The tabs had no content until now, so a selection made during InitializeComponent
            // found no fragment; this call fills the navigation slot with the initially selected
            // tab's fragment.
            ShowSelectedFragment();

            // Every size change is forwarded to the message manager with the new size.
            SizeChanged += ViewMain_SizeChanged;
        }

        /// <summary>
        /// The fragment of the selected tab is the one the main window's slot shows; its view
        /// model is told it is shown again.
        /// </summary>
        private void FragmentsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selection changes in lists or combo boxes
            // inside a fragment bubble up here too; only changes from the tab control itself
            // switch fragments.
            if (e.Source == FragmentsTabControl)
                ShowSelectedFragment();
        }

        private void ShowSelectedFragment()
        {
            // Null when no tab is selected or the tab's content is not a Fragment. The slot is
            // then emptied and no Activated call is made.
            Fragment fragment = (FragmentsTabControl.SelectedItem as TabItem)?.Content as Fragment;

            // The slot is set before Activated runs, so the fragment is already current when its
            // view model reacts.
            ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(FragmentSlot.ApplicationNavigation).CurrentFragment = fragment;
            (fragment?.DataContext as ViewModelFragment)?.Activated();
        }

        private void ViewMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The message carries this window and e.NewSize, for example 1280 by 720 after a
            // resize.
            ServiceLocator.Current.GetService<IMessageManager>().Process(new MainWindowSizeChangedMessage(this, e.NewSize));
        }

        public override void Dispose()
        {
            // Fragments are disposed and detached from their tabs before the window's own view
            // model goes away.
            foreach (TabItem tab in FragmentsTabControl.Items)
            {
                (tab.Content as Fragment)?.Dispose();
                tab.Content = null;
            }

            // Unsubscribing here stops later ChangeMenuMessages from reaching a disposed window.
            ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<ChangeMenuMessage>(ChangeMenuMessage_Received);

            var dc = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }

        /// <summary>
        /// Selects the tab whose string header equals message.Menu. Tabs with non-string headers
        /// never match.
        /// </summary>
        private void ChangeMenuMessage_Received(ChangeMenuMessage message)
        {
            foreach (TabItem tab in FragmentsTabControl.Items)
            {
                // If several tabs share the header, each is selected in turn and the last one
                // wins.
                if ((tab.Header as string) == message.Menu)
                {
                    // Selecting an already selected tab raises no SelectionChanged, so its
                    // fragment is shown and activated again directly. Otherwise setting IsSelected
                    // triggers the change handler, which does the same.
                    if (tab.IsSelected)
                        ShowSelectedFragment();
                    tab.IsSelected = true;
                }
            }
        }
    }
}

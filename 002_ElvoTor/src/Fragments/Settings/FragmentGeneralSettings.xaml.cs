/*
 * Hosts the general settings page on a view model from the view-model manager. It rebinds the
 * hand-out and hand-in text template grids whenever a message says those templates changed. An
 * expanded section is scrolled into view. Dispose destroys the view model and unsubscribes from
 * both messages.
 */
using System;
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Settings;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace ElvoTor.Fragments.Settings
{
    /// <summary>
    /// Interaction logic for FragmentGeneralSettings.xaml
    /// </summary>
    public partial class FragmentGeneralSettings : Fragment
	{
		public FragmentGeneralSettings(string fragmentID)
				: base(fragmentID, FragmentType.GeneralSettings)
		{
			this.InitializeComponent();

			DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentGeneralSettings>();
			SubscribeToMessages();
			// Only Expanders that are direct children of the content grid get the handler; nested
			// ones do not.
			foreach (var expander in this.grid_fragmentContent.Children.OfType<Expander>())
			{
				expander.Expanded += Expander_Expanded;
			}
		}

		/// <summary>
		/// Scrolls the section just opened into view, so its content is visible.
		/// </summary>
		private void Expander_Expanded(object sender, RoutedEventArgs e)
		{
			(sender as Expander).BringIntoView();
		}

		public override void Dispose()
		{
			base.Dispose();
			var disposable = DataContext;
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref disposable);
			disposable = null;

			DataContext = null;
			// Unsubscribes with the same method groups used in SubscribeToMessages, which compare
			// equal as delegates, so the manager can find and remove these handlers.
			UnSubscribeToMessages();
		}

		private void SubscribeToMessages()
		{
			ServiceLocator.Current.GetService<IMessageManager>().Subscribe<HandOutTextTemplateChangedMessage>(HandleHandOutTextTemplateChangedMessage, false);
			ServiceLocator.Current.GetService<IMessageManager>().Subscribe<HandInTextTemplateChangedMessage>(HandleHandInTextTemplateChangedMessage, false);
		}

		private void UnSubscribeToMessages()
		{
			ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<HandOutTextTemplateChangedMessage>(HandleHandOutTextTemplateChangedMessage);
			ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<HandInTextTemplateChangedMessage>(HandleHandInTextTemplateChangedMessage);
		}

		private void HandleHandOutTextTemplateChangedMessage(HandOutTextTemplateChangedMessage msg)
		{ 
			// Rebind makes the grid read its data again, so it shows the changed hand-out
			// templates.
			radGridView_HandOutTextTemplates.Rebind();
		}

		private void HandleHandInTextTemplateChangedMessage(HandInTextTemplateChangedMessage msg)
		{
			radGridView_HandInTextTemplates.Rebind();
		}
	}
}

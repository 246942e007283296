using System;
using System.Windows.Input;
using System.Collections.ObjectModel;

using ElvoTor.ViewModels.Bases;
using ElvoTor.Utils.Language;
using ElvoTor.Actions.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Utils.Commands;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Services;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel;
using ElvoTor.Context;
using ElvoTor.Messages.Notifications;
using ElvoTor.Commands;
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;


namespace ElvoTor.ViewModels.Views.Notifications
{
	/// <summary>
	/// Lists the overdue key notifications of the current system; opening it marks them all as seen
	/// and lets the operator print a report or start handing the selected key back in.
	/// </summary>
	public class ViewModelOverdueKeysNotificationsList : ViewModelBase
	{
		#region Attributes

		/// <summary>
		/// The title
		/// </summary>
		private string mTitle;

		/// <summary>
		/// The overdue keys notifications service
		/// </summary>
		private IOverdueKeysNotificationsService mOverdueKeysNotificationsService;

		/// <summary>
		/// The notifications count
		/// </summary>
		private int mNotificationsCount;

		/// <summary>
		/// The columns
		/// </summary>
		private ColumnsDataModel mColumns;

		/// <summary>
		/// The items
		/// </summary>
		private ObservableCollection<OverdueKeyNotificationListAdapter> mItems;

		/// <summary>
		/// The selected item
		/// </summary>
		private OverdueKeyNotificationListAdapter mSelectedItem;

		/// <summary>
		/// The column actions
		/// </summary>
		private IColumnsActions mColumnsActions;

		#endregion

		public ViewModelOverdueKeysNotificationsList()
		{ }

		#region DeferredConstructor

		/// <summary>
		/// Commands are created before the list is loaded, so they exist even when loading fails
		/// and the error dialog is shown.
		/// </summary>
		public override void DeferredConstructor()
		{
			CreateCommands();
			CreateViewVariables();
			BindItemsSource();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the overdue keys notifications service.
		/// </summary>
		/// <value>
		/// The overdue keys notifications service.
		/// </value>
		private IOverdueKeysNotificationsService OverdueKeysNotificationsService
		{
			get
			{
				// Resolved lazily on first use and cached for the lifetime of this view model.
				return mOverdueKeysNotificationsService ?? (mOverdueKeysNotificationsService = ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>());
			}
		}

		/// <summary>
		/// Gets the column actions.
		/// </summary>
		/// <value>
		/// The column actions.
		/// </value>
		private IColumnsActions ColumnsActions
		{
			get
			{
				return mColumnsActions ?? (mColumnsActions = ServiceLocator.Current.GetService<IColumnsActions>());
			}
		}

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>
		/// The items.
		/// </value>
		public ObservableCollection<OverdueKeyNotificationListAdapter> Items
		{
			get { return mItems; }
		}

		/// <summary>
		/// Gets or sets the selected item.
		/// </summary>
		/// <value>
		/// The selected item.
		/// </value>
		public OverdueKeyNotificationListAdapter SelectedItem
		{
			get { return mSelectedItem; }
			set
			{
				mSelectedItem = value;
				Changed("SelectedItem");
			}
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		public string Title
		{
			get { return mTitle; }
		}

		/// <summary>
		/// Gets or sets the columns.
		/// </summary>
		/// <value>
		/// The columns.
		/// </value>
		public ColumnsDataModel Columns
		{
			get { return mColumns; }
			set
			{
				mColumns = value;
				Changed("Columns");
			}
		}


		/// <summary>
		/// Gets or sets the command executed on from menu [Tools → Columns].
		/// </summary>
		/// <value>
		/// The cmd change columns.
		/// </value>
		public ICommand CmdChangeColumns { get; set; }

		/// <summary>
		/// Gets or sets the generate report command.
		/// </summary>
		/// <value>
		/// The generate report command.
		/// </value>
		public ICommand GenerateReportCommand { get; set; }

		/// <summary>
		/// Gets or sets the hand in key command.
		/// </summary>
		/// <value>
		/// The hand in key command.
		/// </value>
		public ICommand HandInKeyCommand { get; set; }

		#endregion


		#region methods

		/// <summary>
		/// Binds the items source.
		/// </summary>
		private void BindItemsSource()
		{
			try
			{
				// Only notifications of the current system are loaded; the count in the title is
				// taken from this single load and is not refreshed later.
				mItems = OverdueKeysNotificationsService.GetOverdueKeysNotificationListAdaptersBySystem(ProgramContext.Current.System.CurrentSystem.ID);
				mNotificationsCount = mItems.Count;
				// The localized resource is expected to hold a {0} placeholder, e.g. 3
				// notifications give a title like "Notifications (3)".
				mTitle = String.Format(LanguageManager[Resource.NotificationsList], mNotificationsCount);

				// Columns are fetched only once per view model, so a later reload keeps the
				// columns already shown.
				FillColumns();

				Changed(nameof(Title));
				Changed(nameof(Items));

				// Marking as seen runs only after the list loaded without throwing, so a failed
				// load leaves the notifications unseen. Any exception here shows the same load
				// error message.
				SetOverdueKeyNotificationsAsSeen();
			}
			catch
			{
				MessageDialogManager.ShowError(LanguageManager[Resource.FeedbackFailGetNotifications]);
			}
		}

		/// <summary>
		/// Fills the columns.
		/// </summary>
		private void FillColumns()
		{
			// Skips the lookup when columns were already set, for example through the Columns
			// setter.
			if (mColumns == null)
			{
				this.Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.OverdueKeyList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
			}
		}


		/// <summary>
		/// Creates the view variables.
		/// </summary>
		private void CreateViewVariables()
		{
			CloseVisible = true;
		}


		private void SetOverdueKeyNotificationsAsSeen()
		{
			OverdueKeysNotificationsService.SetOverdueKeyNotificationsAsSeen(ProgramContext.Current.System.CurrentSystem.ID);
			// Broadcasts the change so other parts of the program can react to the notifications
			// now being seen.
			MessageManager.Process(new OverdueKeyNotificationsSetAsSeenMessage());
		}

		/// <summary>
		/// Creates the commands.
		/// </summary>
		private void CreateCommands()
		{
			CloseViewCommandParams = new CloseViewCommandParams(ViewID);

			GenerateReportCommand = new RelayCommand(GenerateReportExecute);

			HandInKeyCommand = new RelayCommand(HandInKeyExecute);
		}

		private void GenerateReportExecute(object obj)
		{
			ServiceLocator.Current.GetService<IReportManager>().GenerateOverdueKeysReport();
		}

		private void HandInKeyExecute(object obj)
		{
			// In read-only mode no hand-in is started and the view stays open.
			if (ProgramContext.Current.IsReadOnlyMode)
			{
				MessageDialogManager.ShowReadOnlyMode();
				return;
			}

			// SelectedItem is dereferenced without a check, so the command must only run with a
			// row selected. A key type not listed below adds no parameter but still closes the
			// view and switches the menu.
			switch (SelectedItem.KeyType)
			{
				case NotificationKeyType.ElectronicKey:
					var electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(SelectedItem.IDSystem, SelectedItem.ID);

					// Electronic and mechanical keys are checked against their key holder; a
					// hand-in for an inactive person is refused and the view stays open.
					if (IsInactive(electronicKey.KeyHolder))
					{
						MessageDialogManager.ShowInformation(LanguageManager[Resource.KeyHandInPersonIsInactive]);
						return;
					}

					ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.KeyListContextOptions, electronicKey));
					break;
				case NotificationKeyType.MechanicalKey:
					var mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(SelectedItem.IDSystem, SelectedItem.ID);

					if (IsInactive(mechanicalKey.KeyHolder))
					{
						MessageDialogManager.ShowInformation(LanguageManager[Resource.KeyHandInPersonIsInactive]);
						return;
					}

					ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.KeyListContextOptions, mechanicalKey));
					break;
				case NotificationKeyType.CKey:
					var cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(SelectedItem.IDSystem, SelectedItem.ID);
					// C keys are checked against the responsible user instead of a key holder.
					if (IsResponsibleUserInactive(cKey))
					{
						MessageDialogManager.ShowInformation(LanguageManager[Resource.KeyHandInPersonIsInactive]);
						return;
					}

					// C keys use their own hand-in source, unlike electronic and mechanical keys.
					ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.CKeyListContextOptions, cKey));
					break;
			}

			// The hand-in parameter is queued before the menu change so the keys view can pick it
			// up when it opens.
			ViewManager.CloseView(ViewID);

			new ChangeMenuCommand().Execute(LanguageManager[Resource.Keys]);
		}

		/// <summary>
		/// Determines whether the key holder with has the specified person.
		/// </summary>
		/// <param name="person">The person.</param>
		/// <returns>
		///   <c>true</c> if the specified person is inactive; otherwise, <c>false</c>.
		/// </returns>
		private bool IsInactive(Person person)
		{
			return person.Status == PersonStatus.Inactive;
		}

		/// <summary>
		/// Determines whether [is responsible user inactive].
		/// </summary>
		/// <param name="cKey">The c key.</param>
		/// <returns>
		///   <c>true</c> if [is responsible user inactive]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsResponsibleUserInactive(CKey cKey)
		{
			// Looks the user up in the key's own system rather than the current one.
			var user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(cKey.IDSystem, cKey.IDUser);
			return user.Status == Types.User.UserStatus.Inactive;
		}

		#endregion

	}
}

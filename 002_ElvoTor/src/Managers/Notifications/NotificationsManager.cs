/*
 * Keeps the notification counts for the current system current by polling on timers and by
 * reacting to notification messages. Five System.Timers timers are created in the constructor but
 * only started by Start, and each tick runs the overdue keys, employees, visitors, backup reminder
 * or controller check if that category is still enabled. The checks go to action objects resolved
 * from the service locator on every call. The counts come from notification services that are
 * resolved lazily and cached. New, deleted and seen messages, and RefreshNotifications, announce
 * that AvailableNotifications and AvailableNewNotifications should be re-read, and both are
 * recomputed from the services on each read.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Messages.Notifications;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Language;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using ElvoTor.Context;
using ElvoTor.Managers.License;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Managers.Notifications
{
	/// <summary>
	/// Needs Dispose to be called: the constructor subscribes to the message manager and creates
	/// timers, and only Dispose releases them.
	/// </summary>
	public class NotificationsManager : ManagerBase, INotificationsManager
	{
		#region Private properties

		/// <summary>
		/// Timer intervals in milliseconds, as System.Timers.Timer expects: 60000 ms is 60 seconds
		/// for the four local checks, and 120000 ms is two minutes for the controller check.
		/// </summary>
		private const double _OVERDUE_KEYS_CHECK_INTERVAL = 60000;
		private const double _OVERDUE_EMPLOYEES_CHECK_INTERVAL = 60000;
		private const double _OVERDUE_VISITORS_CHECK_INTERVAL = 60000;
		private const double _BACKUP_REMINDERS_CHECK_INTERVAL = 60000;
		private const double _CONTROLLER_CHECK_INTERVAL = 120000;

		/// <summary>
		/// Backing fields for the lazily resolved properties below. They stay null until the
		/// matching property is first read, so code in this class should use the properties and not
		/// these fields.
		/// </summary>
		private IMessageManager _messageManager;
		private ILogManager _logManager;

		/// <summary>
		/// One counting service per notification category. The backup reminder service is queried
		/// without a system ID, while the others are queried with the current system's ID.
		/// </summary>
		private IOverdueKeysNotificationsService _overdueKeysNotificationsService;
		private IOverdueEmployeesNotificationsService _overdueEmployeesNotificationsService;
		private IOverdueVisitorsNotificationsService _overdueVisitorsNotificationsService;
		private IBackupReminderNotificationsService _backupReminderNotificationsService;
		private IControllerTaskReceivedNotificationsService _controllerTaskReceivedNotificationsService;
		private IRevalidatedKeysNotificationsService _revalidatedKeysNotificationsService;

		/// <summary>
		/// One timer per category so that the intervals can differ. Each timer is created in
		/// InitializateTimers, started in Start, stopped in Stop and disposed in Dispose, so adding
		/// a category means updating all four places.
		/// </summary>
		private Timer _overdueKeysCheckTimer;
		private Timer _overdueEmployeesCheckTimer;
		private Timer _overdueVisitorsCheckTimer;
		private Timer _backupRemindersCheckTimer;
		private Timer _controllerCheckTimer;

		private ILanguageManager _languageManager;
		private IConfigurationService _configurationService;
		private ICLIQLicenseManager _licenseManager;

		#endregion // Private properties
		#region Constructors

		/// <summary>
		/// The order matters: listeners are subscribed before the timers exist. The timers are
		/// built here but not started, so no polling happens until Start is called.
		/// </summary>
		public NotificationsManager()
		{
			RegisterMessageListeners();
			InitializateTimers();
		}

		/// <summary>
		/// Timers are disposed first, so no elapsed handler starts a new check while the message
		/// subscriptions are being removed.
		/// </summary>
		public override void Dispose()
		{
			DisposeTimers();
			UnregisterMessageListeners();
		}

		#endregion // Constructors
		#region Helpers

		/// <summary>
		/// Resolves the service from the locator on first access and keeps it in the field. If the
		/// locator returns null, the field stays null and the lookup is repeated on the next
		/// access. Every helper property in this region follows the same pattern.
		/// </summary>
		private IMessageManager MessageManager
		{
			get
			{
				if (_messageManager == null)
				{
					_messageManager = ServiceLocator.Current.GetService<IMessageManager>();
				}

				return _messageManager;
			}
		}

		private ILogManager LogManager
		{
			get
			{
				if (_logManager == null)
				{
					_logManager = ServiceLocator.Current.GetService<ILogManager>();
				}

				return _logManager;
			}
		}

		private IConfigurationService ConfigurationService
		{
			get
			{
				if (_configurationService == null)
				{
					_configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
				}

				return _configurationService;
			}
		}

		private IOverdueKeysNotificationsService OverdueKeysNotificationsService
		{
			get
			{
				if (_overdueKeysNotificationsService == null)
				{
					_overdueKeysNotificationsService = ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>();
				}

				return _overdueKeysNotificationsService;
			}
		}

		private IOverdueEmployeesNotificationsService OverdueEmployeesNotificationsService
		{
			get
			{
				if (_overdueEmployeesNotificationsService == null)
				{
					_overdueEmployeesNotificationsService = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>();
				}

				return _overdueEmployeesNotificationsService;
			}
		}

		private IOverdueVisitorsNotificationsService OverdueVisitorsNotificationsService
		{
			get
			{
				if (_overdueVisitorsNotificationsService == null)
				{
					_overdueVisitorsNotificationsService = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>();
				}

				return _overdueVisitorsNotificationsService;
			}
		}

		private IBackupReminderNotificationsService BackupReminderNotificationsService
		{
			get
			{
				if (_backupReminderNotificationsService == null)
				{
					_backupReminderNotificationsService = ServiceLocator.Current.GetService<IBackupReminderNotificationsService>();
				}

				return _backupReminderNotificationsService;
			}
		}

		private IControllerTaskReceivedNotificationsService ControllerTaskReceivedNotificationsService
		{
			get
			{
				if (_controllerTaskReceivedNotificationsService == null)
				{
					_controllerTaskReceivedNotificationsService = ServiceLocator.Current.GetService<IControllerTaskReceivedNotificationsService>();
				}

				return _controllerTaskReceivedNotificationsService;
			}
		}
		/// <summary>
		/// Counts revalidated keys for the current system. It is queried only when the remote
		/// license is present.
		/// </summary>
		private IRevalidatedKeysNotificationsService RevalidatedKeysNotificationsService
		{
			get {
				if (_revalidatedKeysNotificationsService == null) {
					_revalidatedKeysNotificationsService = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsService>();
				}

				return _revalidatedKeysNotificationsService;
			}

		}

		private ILanguageManager LanguageManager
		{
			get
			{
				if (_languageManager == null)
				{
					_languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
				}

				return _languageManager;
			}
		}

		/// <summary>
		/// Used as a gate: AvailableNotifications, Start and the controller timer consult the
		/// remote license before touching controller-related data.
		/// </summary>
		private ICLIQLicenseManager LicenseManager
		{
			get
			{
				if (_licenseManager == null)
				{
					_licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
				}

				return _licenseManager;
			}
		}

		#endregion // Helpers
		#region INotificationsManager implementation
		/// <summary>
		/// Returns true as soon as one enabled category has at least one notification, so later
		/// services are not queried. For example, with overdue keys disabled, no overdue employees
		/// and 3 overdue visitors, it returns true without counting backup reminders or controller
		/// notifications.
		/// </summary>
		public Boolean AvailableNotifications
		{
			get
			{
				// Each category is counted only if its configuration flag is set, so a disabled
				// category never makes this true, even when it has stored notifications.
				if (ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
				{
					if(OverdueKeysNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID) > 0)
					{
						return true;
					}
				}

				if (ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees)
				{
					if (OverdueEmployeesNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID) > 0)
					{
						return true;
					}
				}

				if (ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
				{
					if (OverdueVisitorsNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID) > 0)
					{
						return true;
					}
				}

				if (ConfigurationService.Configuration.Notifications.NotifyBackupReminders)
				{
					if (BackupReminderNotificationsService.CountNotifications() > 0)
					{
						return true;
					}
				}

				// The two controller-related categories have no configuration flag here. They are
				// gated only by the remote license, and controller tasks are checked before
				// revalidated keys.
				if (LicenseManager.IsRemoteLicensed())
				{
					if (ControllerTaskReceivedNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID) > 0)
					{
						return true;
					}

					if (RevalidatedKeysNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID) > 0)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Sums the count of new notifications over the enabled categories and is recomputed on
		/// every read. For example, 2 new overdue keys, employees disabled, 1 new overdue visitor
		/// and 0 backup reminders give 3.
		/// </summary>
		public int AvailableNewNotifications
		{
			get
			{
				int totalNotifications = 0;

				// Same configuration gates as AvailableNotifications, but this adds every enabled
				// count instead of stopping at the first non-zero one.
				if (ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
				{
					totalNotifications += OverdueKeysNotificationsService.CountNewNotifications(ProgramContext.Current.System.CurrentSystem.ID);
				}

				if (ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees)
				{
					totalNotifications += OverdueEmployeesNotificationsService.CountNewNotifications(ProgramContext.Current.System.CurrentSystem.ID);
				}

				if (ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
				{
					totalNotifications += OverdueVisitorsNotificationsService.CountNewNotifications(ProgramContext.Current.System.CurrentSystem.ID);
				}

				if (ConfigurationService.Configuration.Notifications.NotifyBackupReminders)
				{
					totalNotifications += BackupReminderNotificationsService.CountNewNotifications();
				}

				LicenseManager.IsRemoteLicensed();

				return totalNotifications;
			}
		}

		/// <summary>
		/// Starts polling for the current system. The checks run once at once, so counts are fresh
		/// before the first tick, and then the timers are started.
		/// </summary>
		public void Start()
		{
			// A system ID of 0 makes Start return before anything runs. Nothing is logged and no
			// timer starts, so the manager stays idle until Start is called again with a real
			// system selected.
			if (ProgramContext.Current.System.CurrentSystem.ID == 0)
			{
				return;
			}

			LogManager.LogTechnical("Attempting to start notification checks.");

			/* Check for new notifications at least once (currently at initialization) and then on the timers set. */
			CheckOverdueKeys();
			// Unlike the timer handlers, these initial checks run whatever the per-category
			// configuration flags are. Only the controller check is gated, by the remote license.
			CheckOverdueEmployees();
			CheckOverdueVisitors();
			CheckBackupReminder();
			if (LicenseManager.IsRemoteLicensed())
			{
				CheckController();
			}

			if (ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
			{
				ObservableCollection<OverdueKeyNotification> overdueKeysNotifications = OverdueKeysNotificationsService.GetOverdueKeysNotificationsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
			}

			if (ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees)
			{
				ObservableCollection<OverdueEmployeeNotification> overdueEmployeesNotifications = OverdueEmployeesNotificationsService.GetOverdueEmployeesNotifications(ProgramContext.Current.System.CurrentSystem.ID);
			}

			if (ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
			{
				ObservableCollection<OverdueVisitorNotification> overdueVisitorsNotifications = OverdueVisitorsNotificationsService.GetOverdueVisitorsNotifications(ProgramContext.Current.System.CurrentSystem.ID);
			}

			if (ConfigurationService.Configuration.Notifications.NotifyBackupReminders)
			{
				ObservableCollection<BackupReminderNotification> backupReminderNotifications = BackupReminderNotificationsService.GetBackupReminderNotifications();
			}

			LicenseManager.IsRemoteLicensed();

			// Announces that both computed properties may have changed after the initial checks,
			// so anything bound to them re-reads the counts.
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");

			LogManager.LogTechnical("Notification checks started.");

			/* Start the timer checks. */
			_overdueKeysCheckTimer.Start();
			// All five timers start, including the controller timer. Its handler checks the remote
			// license on every tick, so starting it without a license only costs a license check
			// each interval.
			_overdueEmployeesCheckTimer.Start();
			_overdueVisitorsCheckTimer.Start();
			_backupRemindersCheckTimer.Start();
			_controllerCheckTimer.Start();
		}

		/// <summary>
		/// Stops the timers but keeps the message subscriptions, so the counts still refresh on
		/// messages. Start can be called again afterwards and restarts the same timers.
		/// </summary>
		public void Stop()
		{
			LogManager.LogTechnical("Notification checks stopped.");

			/* Stop the timer checks. */
			_overdueKeysCheckTimer.Stop();
			_overdueEmployeesCheckTimer.Stop();
			_overdueVisitorsCheckTimer.Stop();
			_backupRemindersCheckTimer.Stop();
			_controllerCheckTimer.Stop();
		}

		/// <summary>
		/// Builds a header item holding the total, plus one summary item for each category with a
		/// positive count. The items are in a fixed order: keys, employees, visitors, backup
		/// reminders, controller tasks, revalidated keys.
		/// </summary>
		public NotificationsSummary GetNotificationsSummary()
		{
			LogManager.LogTechnical("Retrieving notifications summary data.");

			int overdueKeys = 0;
			int overdueEmployees = 0;
			int overdueVisitors = 0;
			int backupReminders = 0;
			int controllerTasks = 0;
			int revalidatedKeys = 0;

			// A disabled category keeps its count at 0, so it adds nothing to the total and gets
			// no summary item.
			if (ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
			{
				overdueKeys = OverdueKeysNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID);
			}

			if (ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees)
			{
				overdueEmployees = OverdueEmployeesNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID);
			}

			if (ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
			{
				overdueVisitors = OverdueVisitorsNotificationsService.CountNotifications(ProgramContext.Current.System.CurrentSystem.ID);
			}

			if (ConfigurationService.Configuration.Notifications.NotifyBackupReminders)
			{
				backupReminders = BackupReminderNotificationsService.CountNotifications();
			}

			LicenseManager.IsRemoteLicensed();

			// Zero-count categories get no item, so the header total equals the sum of the listed
			// items' quantities. For example, 2 overdue keys and 1 overdue visitor give a total of
			// 3 and two items.
			int totalNotifications = overdueKeys + overdueEmployees + overdueVisitors + backupReminders + controllerTasks + revalidatedKeys;

			LogManager.LogTechnical($"Total notifications: {overdueKeys} overdue key(s), {overdueEmployees} overdue employee(s), {overdueVisitors} overdue visitor(s), {backupReminders} backup reminder(s), {controllerTasks} controller task(s), {revalidatedKeys} revalidated key(s).");

			// The header text comes from the language manager, so it follows the active language,
			// while the quantity is the total computed above.
			NotificationsSummary notificationsSummary = new NotificationsSummary();
			notificationsSummary.HeaderNotificationSummaryItem.NotificationsQty = totalNotifications;
			notificationsSummary.HeaderNotificationSummaryItem.NotificationSummaryText = LanguageManager[LanguageDataTypes.LABEL_QUICK_LINK_NOTIFICATIONS];

			// Each item is added only when its count is positive, so an empty summary has just the
			// header, with a quantity of 0.
			if (overdueKeys > 0)
			{
				/* Add notification if there are overdue keys. */
				notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(NotificationSummaryType.OverdueKey, overdueKeys, LanguageManager[LanguageDataTypes.OVERDUE_KEYS_LABEL]));
			}

			if (overdueEmployees > 0)
			{
				/* Add notification if there are overdue employees. */
				notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(NotificationSummaryType.OverdueEmployee, overdueEmployees, LanguageManager[LanguageDataTypes.OVERDUE_EMPLOYEES_LABEL]));
			}

			if (overdueVisitors > 0)
			{
				/* Add notification if there are overdue visitors. */
				notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(NotificationSummaryType.OverdueVisitor, overdueVisitors, LanguageManager[LanguageDataTypes.OVERDUE_VISITORS_LABEL]));
			}

			if (backupReminders > 0)
			{
				/* Add notification if there are backup reminder notifications. */
				notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(NotificationSummaryType.BackupReminder, backupReminders, LanguageManager[LanguageDataTypes.NOTIFICATION_LABEL_BACKUP_REMINDER]));
			}

			if (controllerTasks > 0)
			{
				/* Add notification if there are controller tasks notifications. */
				notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(NotificationSummaryType.ControllerTaskCompleted, controllerTasks, LanguageManager[LanguageDataTypes.NOTIFICATION_CONTROLLER_REMOTE_JOB_RECEIVED]));
			}

			if (revalidatedKeys > 0)
			{
				notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(NotificationSummaryType.KeyRevalidated, revalidatedKeys, LanguageManager[LanguageDataTypes.NOTIFICATION_LABEL_REVALIDATED_KEYS_RECEIVED]));
			}

			return notificationsSummary;
		}

		/// <summary>
		/// Recounts nothing itself. It only announces that both computed properties should be
		/// re-read, and the next read queries the services again.
		/// </summary>
		public void RefreshNotifications()
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		/// <summary>
		/// Each check method resolves its actions interface anew on every call instead of caching
		/// it, so every timer tick goes through the service locator.
		/// </summary>
		public void CheckOverdueKeys()
		{
			LogManager.LogTechnical("Checking for new overdue key notifications.");

			/* Gets the actions interface to execute key check and get services and drive keys jobs. */

			IOverdueKeysNotificationsActions overdueKeyNotificationActions = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>();

			// Only the overdue keys check receives the current system ID. The employee, visitor
			// and backup reminder checks below take no arguments.
			overdueKeyNotificationActions.CheckForOverdueKeys(ProgramContext.Current.System.CurrentSystem.ID);
		}

		public void CheckOverdueEmployees()
		{
			LogManager.LogTechnical("Checking for new overdue employee notifications.");

			/* Gets the actions interface to execute employee check and get services and drive employees jobs. */

			IOverdueEmployeesNotificationsActions overdueEmployeesNotificationActions = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsActions>();

			// Takes no system ID, unlike the overdue keys check above.
			overdueEmployeesNotificationActions.CheckForOverdueEmployees();
		}

		public void CheckOverdueVisitors()
		{
			LogManager.LogTechnical("Checking for new overdue visitor notifications.");

			/* Gets the actions interface to execute visitor check and get services and drive visitors jobs. */

			IOverdueVisitorsNotificationsActions overdueVisitorsNotificationsActions = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>();

			overdueVisitorsNotificationsActions.CheckForOverdueVisitors();
		}

		public void CheckBackupReminder()
		{
			LogManager.LogTechnical("Checking for new backup reminder notifications.");

			/* Gets the actions interface to execute backup reminders check and get services and actions jobs. */

			IBackupRemindersNotificationsActions backupRemindersNotificationsActions = ServiceLocator.Current.GetService<IBackupRemindersNotificationsActions>();

			backupRemindersNotificationsActions.CheckForBackupReminders();
		}

		/// <summary>
		/// Receives controller jobs and revalidated keys, and asks for the last remote update,
		/// through the controller actions.
		/// </summary>
		public void CheckController() {
			// Without a controller certificate thumbprint the method returns before logging or
			// calling the controller. This holds even when the remote license is present.
			if (string.IsNullOrEmpty(ProgramContext.Current.Remote.ControllerCertificateThumbprint))
			{
				return;
			}

			LogManager.LogTechnical("Checking for new controller task/revalidated key notifications.");

			/* Gets the actions interface to receive controller jobs, revalidated keys and the last remote update. */

			IControllerActions controllerActions = ServiceLocator.Current.GetService<IControllerActions>();

			// The jobs call runs first, then the revalidated keys call, then the last remote
			// update.
			Task<ObservableCollection<ControllerJob>> receiveTask = controllerActions.ReceiveJobsFromController(true);
			controllerActions.ReceiveRevalidatedKeys();
			Task lastUpdated = controllerActions.GetLastRemoteUpdate();
		}


		#endregion // INotificationsManager implementation
		#region Private methods

		/// <summary>
		/// Each timer gets its Elapsed handler here but stays stopped. With AutoReset at its
		/// default of true, each one fires repeatedly once Start is called.
		/// </summary>
		private void InitializateTimers()
		{
			/* Check for new key overdue notifications timer - (defaults to every 60 sec). */

			_overdueKeysCheckTimer = new Timer(_OVERDUE_KEYS_CHECK_INTERVAL);
			// No SynchronizingObject is set, so the elapsed handlers run on thread-pool threads,
			// not on the thread that called Start.
			_overdueKeysCheckTimer.Elapsed += new ElapsedEventHandler(OverdueKeysCheckTimer_Elapsed);

			/* Check for new employee overdue notifications timer - (defaults to every 60 sec). */

			_overdueEmployeesCheckTimer = new Timer(_OVERDUE_EMPLOYEES_CHECK_INTERVAL);
			_overdueEmployeesCheckTimer.Elapsed += new ElapsedEventHandler(OverdueEmployeesCheckTimer_Elapsed);

			/* Check for new overdue visitors notifications timer - (defaults to every 60 sec). */

			_overdueVisitorsCheckTimer = new Timer(_OVERDUE_VISITORS_CHECK_INTERVAL);
			_overdueVisitorsCheckTimer.Elapsed += new ElapsedEventHandler(OverdueVisitorsCheckTimer_Elapsed);

			/* Check for new backup reminder notifications timer - (defaults to every 60 sec). */

			_backupRemindersCheckTimer = new Timer(_BACKUP_REMINDERS_CHECK_INTERVAL);
			_backupRemindersCheckTimer.Elapsed += new ElapsedEventHandler(BackupReminderCheckTimer_Elapsed);

			/* Check for new controller task/revalidated key notifications timer - (defaults to every 120 sec). */

			_controllerCheckTimer = new Timer(_CONTROLLER_CHECK_INTERVAL);
			_controllerCheckTimer.Elapsed += new ElapsedEventHandler(ControllerCheckTimer_Elapsed);
		}

		/// <summary>
		/// Called only from Dispose. Disposing a timer also stops it, so Stop does not have to be
		/// called first.
		/// </summary>
		private void DisposeTimers()
		{
			LogManager.LogTechnical("Disposing notification timers.");

			_overdueKeysCheckTimer.Dispose();
			_overdueEmployeesCheckTimer.Dispose();
			_overdueVisitorsCheckTimer.Dispose();
			_backupRemindersCheckTimer.Dispose();
			_controllerCheckTimer.Dispose();
		}

		/// <summary>
		/// All fourteen subscriptions lead to handlers that do the same thing: announce a change to
		/// the two computed properties. Controller tasks and revalidated keys are subscribed only
		/// for their deleted messages.
		/// </summary>
		private void RegisterMessageListeners()
		{
			/* Message to inform that there are new notifications. */

			MessageManager.Subscribe<OverdueEmployeesNewNotificationsMessage>(OverdueEmployeesNewNotificationsMessage_Received, false);
			MessageManager.Subscribe<OverdueVisitorsNewNotificationsMessage>(OverdueVisitorsNewNotificationsMessage_Received, false);
			MessageManager.Subscribe<OverdueKeysNewNotificationsMessage>(OverdueKeysNewNotificationsMessage_Received, false);
			MessageManager.Subscribe<BackupReminderNewNotificationsMessage>(BackupReminderNewNotificationsMessage_Received, false);

			/* Message to inform that there notifications has been deleted. */

			MessageManager.Subscribe<OverdueEmployeeNotificationDeletedMessage>(OverdueEmployeeNotificationDeletedMessage_Received, false);
			MessageManager.Subscribe<OverdueVisitorNotificationDeletedMessage>(OverdueVisitorNotificationDeletedMessage_Received, false);
			MessageManager.Subscribe<OverdueKeyNotificationDeletedMessage>(OverdueKeyNotificationDeletedMessage_Received, false);
			MessageManager.Subscribe<BackupReminderNotificationDeletedMessage>(BackupReminderNotificationDeletedMessage_Received, false);
			MessageManager.Subscribe<ControllerTaskCompletedNotificationDeletedMessage>(ControllerTaskCompletedNotificationDeletedMessage_Received, false);
			MessageManager.Subscribe<RevalidatedKeyNotificationDeletedMessage>(RevalidatedKeyNotificationDeletedMessage_Received, false);

			/* Message to inform notifications has been set to seen. */

			MessageManager.Subscribe<OverdueEmployeeNotificationsSetAsSeenMessage>(OverdueEmployeeNotificationsSetAsSeenMessage_Received, false);
			MessageManager.Subscribe<OverdueVisitorNotificationsSetAsSeenMessage>(OverdueVisitorNotificationsSetAsSeenMessage_Received, false);
			MessageManager.Subscribe<OverdueKeyNotificationsSetAsSeenMessage>(OverdueKeyNotificationsSetAsSeenMessage_Received, false);
			MessageManager.Subscribe<BackupReminderNotificationsSetAsSeenMessage>(BackupReminderNotificationsSetAsSeenMessage_Received, false);
		}

		/// <summary>
		/// Must mirror RegisterMessageListeners one for one, passing the same handler methods. A
		/// subscription left out here would keep this manager reachable from the message manager
		/// after Dispose.
		/// </summary>
		private void UnregisterMessageListeners()
		{
			/* Message to inform that there are new notifications. */

			MessageManager.Unsubscribe<OverdueEmployeesNewNotificationsMessage>(OverdueEmployeesNewNotificationsMessage_Received);
			MessageManager.Unsubscribe<OverdueVisitorsNewNotificationsMessage>(OverdueVisitorsNewNotificationsMessage_Received);
			MessageManager.Unsubscribe<OverdueKeysNewNotificationsMessage>(OverdueKeysNewNotificationsMessage_Received);
			MessageManager.Unsubscribe<BackupReminderNewNotificationsMessage>(BackupReminderNewNotificationsMessage_Received);

			/* Message to inform that there are notifications has been deleted. */

			MessageManager.Unsubscribe<OverdueEmployeeNotificationDeletedMessage>(OverdueEmployeeNotificationDeletedMessage_Received);
			MessageManager.Unsubscribe<OverdueVisitorNotificationDeletedMessage>(OverdueVisitorNotificationDeletedMessage_Received);
			MessageManager.Unsubscribe<OverdueKeyNotificationDeletedMessage>(OverdueKeyNotificationDeletedMessage_Received);
			MessageManager.Unsubscribe<BackupReminderNotificationDeletedMessage>(BackupReminderNotificationDeletedMessage_Received);
			MessageManager.Unsubscribe<ControllerTaskCompletedNotificationDeletedMessage>(ControllerTaskCompletedNotificationDeletedMessage_Received);
			MessageManager.Unsubscribe<RevalidatedKeyNotificationDeletedMessage>(RevalidatedKeyNotificationDeletedMessage_Received);

			/* Message to inform that notifications has been set to seen. */

			MessageManager.Unsubscribe<OverdueEmployeeNotificationsSetAsSeenMessage>(OverdueEmployeeNotificationsSetAsSeenMessage_Received);
			MessageManager.Unsubscribe<OverdueVisitorNotificationsSetAsSeenMessage>(OverdueVisitorNotificationsSetAsSeenMessage_Received);
			MessageManager.Unsubscribe<OverdueKeyNotificationsSetAsSeenMessage>(OverdueKeyNotificationsSetAsSeenMessage_Received);
			MessageManager.Unsubscribe<BackupReminderNotificationsSetAsSeenMessage>(BackupReminderNotificationsSetAsSeenMessage_Received);
		}

		#endregion // Private methods
		#region Messages received

		/// <summary>
		/// Every message handler ignores its message and only announces that AvailableNotifications
		/// and AvailableNewNotifications may have changed. The new values come from the services
		/// when those properties are next read.
		/// </summary>
		private void OverdueEmployeesNewNotificationsMessage_Received(OverdueEmployeesNewNotificationsMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}
		private void OverdueVisitorsNewNotificationsMessage_Received(OverdueVisitorsNewNotificationsMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueKeysNewNotificationsMessage_Received(OverdueKeysNewNotificationsMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void BackupReminderNewNotificationsMessage_Received(BackupReminderNewNotificationsMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueEmployeeNotificationDeletedMessage_Received(OverdueEmployeeNotificationDeletedMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueVisitorNotificationDeletedMessage_Received(OverdueVisitorNotificationDeletedMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueKeyNotificationDeletedMessage_Received(OverdueKeyNotificationDeletedMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void BackupReminderNotificationDeletedMessage_Received(BackupReminderNotificationDeletedMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void ControllerTaskCompletedNotificationDeletedMessage_Received(ControllerTaskCompletedNotificationDeletedMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void RevalidatedKeyNotificationDeletedMessage_Received(RevalidatedKeyNotificationDeletedMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueEmployeeNotificationsSetAsSeenMessage_Received(OverdueEmployeeNotificationsSetAsSeenMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueVisitorNotificationsSetAsSeenMessage_Received(OverdueVisitorNotificationsSetAsSeenMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void OverdueKeyNotificationsSetAsSeenMessage_Received(OverdueKeyNotificationsSetAsSeenMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}

		private void BackupReminderNotificationsSetAsSeenMessage_Received(BackupReminderNotificationsSetAsSeenMessage result)
		{
			Changed("AvailableNotifications");
			Changed("AvailableNewNotifications");
		}
		#endregion // Messages received
		#region Timer methods

		/// <summary>
		/// The configuration flag is read on every tick, so turning a category off stops its checks
		/// at the next interval without restarting the timers.
		/// </summary>
		private void OverdueKeysCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
			{
				CheckOverdueKeys();
			}			
		}

		private void OverdueEmployeesCheckTimer_Elapsed(object sender, ElapsedEventArgs e) 
		{
			if (ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees)
			{
				CheckOverdueEmployees();
			}
		}

		private void OverdueVisitorsCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
			{
				CheckOverdueVisitors();
			}
		}

		private void BackupReminderCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (ConfigurationService.Configuration.Notifications.NotifyBackupReminders)
			{
				CheckBackupReminder(); 
			}
		}

		/// <summary>
		/// Checks the remote license on every tick, so a license gained or lost while running takes
		/// effect at the next two-minute interval. CheckController can still return early when no
		/// controller thumbprint is set.
		/// </summary>
		private void ControllerCheckTimer_Elapsed(Object sender, ElapsedEventArgs e)
		{
			if (LicenseManager.IsRemoteLicensed())
			{
				CheckController();
			}
		}

		#endregion
	}
}

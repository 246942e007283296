/*
 * Declares the notification actions class for jobs in a controller, which has only an empty
 * constructor.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Properties;
using ElvoTor.Properties.Other;

namespace ElvoTor.Actions
{
	public class JobsInControllerNotificationsActions : ActionsBase, IJobsInControllerNotificationActions
	{
		#region Constructor

		public JobsInControllerNotificationsActions()
		{
		}

		#endregion
	}
}

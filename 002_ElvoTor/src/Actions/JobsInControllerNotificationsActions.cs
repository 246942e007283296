using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Core.DataModel.Jobs.Work;
using ElvoTor.Properties;
using ElvoTor.Properties.Other;
using ElvoTor.Views.Jobs;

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

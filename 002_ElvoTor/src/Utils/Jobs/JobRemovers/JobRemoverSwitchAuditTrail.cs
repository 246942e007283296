using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Context;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.Jobs;
using ElvoTor.DataModel.SubModel.Validity;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
	/// <summary>
	/// Cancels a switch audit-trail job for a cylinder. Nothing is restored. The job is deleted
	/// before the status check so it no longer counts toward the cylinder's queued jobs.
	/// </summary>
	public class JobRemoverSwitchAuditTrail : JobRemoverBase
	{

		public JobRemoverSwitchAuditTrail()
		{
		}


		public void RemoveJob(Job job)
		{
            // Obtenemos el cilindro afectado...
            Cylinder cylinder = job.Cylinder;

            // Eliminamos el trabajo de la cola de transmisión...
            CylinderJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo del cilindro...
            ResetCylinderJobStatusIfNeeded(cylinder);
		}
	}
}

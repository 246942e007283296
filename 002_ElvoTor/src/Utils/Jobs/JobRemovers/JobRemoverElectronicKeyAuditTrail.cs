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
	/// Cancels an audit-trail job for an electronic key. Nothing on the key needs restoring, so the
	/// job is only dequeued and the key's job status refreshed.
	/// </summary>
	public class JobRemoverElectronicKeyAuditTrail : JobRemoverBase
	{

		public JobRemoverElectronicKeyAuditTrail()
		{
		}


		public void RemoveJob(Job job)
		{
            // Obtenemos la llave electrónica afectada...
            ElectronicKey electronicKey = job.ElectronicKey;

            // Eliminamos el trabajo de la cola de transmisión...
            DynamicKeyJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo de la llave si es necesario...
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
		}
	}
}

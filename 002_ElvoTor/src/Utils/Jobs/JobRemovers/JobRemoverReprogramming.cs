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
	/// Cancels a reprogramming job for a cylinder. The job is deleted before the status reset, so
	/// the job being removed is not counted as still pending.
	/// </summary>
	public class JobRemoverReprogramming : JobRemoverBase
	{

		public JobRemoverReprogramming()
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

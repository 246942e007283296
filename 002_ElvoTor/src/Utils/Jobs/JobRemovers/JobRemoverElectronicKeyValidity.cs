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
	/// Cancels a queued validity change by restoring the key's saved validity settings, then
	/// dequeuing the job and refreshing the key's job status.
	/// </summary>
	public class JobRemoverElectronicKeyValidity : JobRemoverBase
	{

		public JobRemoverElectronicKeyValidity()
		{
		}


		public void RemoveJob(Job job)
		{
            // Obtenemos la llave electrónica afectada...
            ElectronicKey electronicKey = job.ElectronicKey;

            // La deserializamos...
            JobExtraDataOriginalValidity originalValidity = new JobExtraDataOriginalValidity();
            // ExtraData holds the values the key had before the job was queued.
            originalValidity.Deserialize(job.ExtraData);

            // Establecemos sus valores...
            electronicKey.ValidityMode = originalValidity.ValidityMode;
            // UseSchedule is restored together with the mode and the validity window, so the key
            // returns to the exact earlier combination.
            electronicKey.UseSchedule = originalValidity.UseSchedule;
            electronicKey.ValidityFrom = originalValidity.ValidityFrom;
            electronicKey.ValidityTo = originalValidity.ValidityTo;

            // Actualizamos la llave...
            new UpdateElectronicKeyCommand().Execute(electronicKey);

            // Eliminamos el trabajo de la cola de transmisión...
            DynamicKeyJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo de la llave si es necesario...
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
		}
	}
}

/*
 * Cancels a schedule job for an electronic key by rebuilding the key's schedule from the data
 * serialized into the job. The extra data is deserialized into a JobExtraDataOriginalSchedule, and
 * its mode chooses the builder. The standard builder copies seven per-day entries, and the
 * advanced builder copies a counted list of slots. The rebuilt schedule is saved on the key
 * through UpdateElectronicKeyCommand, and only then is the job deleted from the dynamic key queue
 * and the key's job status recomputed.
 */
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

namespace ElvoTor.Utils.Jobs.JobRemovers
{
	public class JobRemoverElectronicKeySchedule : JobRemoverBase
	{

		public JobRemoverElectronicKeySchedule()
		{
		}


        public void RemoveJob(Job job)
		{
            // Obtenemos la llave electrónica afectada...
            ElectronicKey electronicKey = job.ElectronicKey;

			// La deserializamos...
			JobExtraDataOriginalSchedule jobExtraDataOriginalSchedule = new JobExtraDataOriginalSchedule();
			// ExtraData holds the serialized schedule, and whatever Deserialize fills in here is
			// all that the builders below read.
			jobExtraDataOriginalSchedule.Deserialize(job.ExtraData);

			// Any mode other than Standard takes the advanced branch, so the key is set to
			// Advanced rather than to the stored value.
			if (jobExtraDataOriginalSchedule.ScheduleMode == KeyScheduleMode.Standard)
			{
                // Modo estándar... creamos el calendario estándar...
                electronicKey.ScheduleMode = KeyScheduleMode.Standard;
				electronicKey.ScheduleData = CreateStandardSchedule(jobExtraDataOriginalSchedule);
			}
			else
			{
                // Modo avanzado... creamos el calendario avanzado...
                electronicKey.ScheduleMode = KeyScheduleMode.Advanced;
                electronicKey.ScheduleData = CreateAdvancedSchedule(jobExtraDataOriginalSchedule);
            }

            // Actualizamos la llave...
            new UpdateElectronicKeyCommand().Execute(electronicKey);

            // Eliminamos el trabajo de la cola de transmisión...
            DynamicKeyJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo de la llave si es necesario...
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
		}

        /// <summary>
        /// Copies Enabled, FromTime and ToTime for each weekday from the extra data. The nested day
        /// initializers assign into the day objects that KeyStandardSchedule already holds rather
        /// than creating new ones, so each day property must be non-null after construction.
        /// </summary>
        private KeyStandardSchedule CreateStandardSchedule(JobExtraDataOriginalSchedule jobExtraDataOriginalSchedule)
        {
            // Creamos el calendario estándar...
            KeyStandardSchedule keyStandardSchedule = new KeyStandardSchedule
            {
                Sunday =
                {
                    Enabled = jobExtraDataOriginalSchedule.SundayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.SundayFrom,
                    ToTime = jobExtraDataOriginalSchedule.SundayTo
                },
                Monday =
                {
                    Enabled = jobExtraDataOriginalSchedule.MondayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.MondayFrom,
                    ToTime = jobExtraDataOriginalSchedule.MondayTo
                },
                Tuesday =
                {
                    Enabled = jobExtraDataOriginalSchedule.TuesdayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.TuesdayFrom,
                    ToTime = jobExtraDataOriginalSchedule.TuesdayTo
                },
                Wednesday =
                {
                    Enabled = jobExtraDataOriginalSchedule.WednesdayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.WednesdayFrom,
                    ToTime = jobExtraDataOriginalSchedule.WednesdayTo
                },
                Thursday =
                {
                    Enabled = jobExtraDataOriginalSchedule.ThursdayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.ThursdayFrom,
                    ToTime = jobExtraDataOriginalSchedule.ThursdayTo
                },
                Friday =
                {
                    Enabled = jobExtraDataOriginalSchedule.FridayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.FridayFrom,
                    ToTime = jobExtraDataOriginalSchedule.FridayTo
                },
                Saturday =
                {
                    Enabled = jobExtraDataOriginalSchedule.SaturdayEnabled,
                    FromTime = jobExtraDataOriginalSchedule.SaturdayFrom,
                    ToTime = jobExtraDataOriginalSchedule.SaturdayTo
                }
            };

            return keyStandardSchedule;
        }

        /// <summary>
        /// Builds a fresh KeyAdvancedSchedule and appends one slot per stored entry, copying the
        /// from and to day and time of each.
        /// </summary>
        private KeyAdvancedSchedule CreateAdvancedSchedule(JobExtraDataOriginalSchedule jobExtraDataOriginalSchedule)
        {
            // Creamos el calendario avanzado...
            KeyAdvancedSchedule keyAdvancedSchedule = new KeyAdvancedSchedule();
            // NumSlots, not the size of AdvancesScheduleSlots, bounds the loop, so it must not
            // exceed the number of stored slots; zero yields an empty schedule. With NumSlots 2,
            // slots 0 and 1 are copied and added in that order.
            for (int i = 0; i < jobExtraDataOriginalSchedule.NumSlots; i++)
            {
                // Obtenemos la ranura...
                JobExtraDataAdvancedScheduleSlot jobExtraDataAdvancedScheduleSlot = jobExtraDataOriginalSchedule.AdvancesScheduleSlots[i];
                // Creamos la nueva ranura...
                KeyAdvancedScheduleSlot keyAdvancedScheduleSlot = new KeyAdvancedScheduleSlot
                {
                    FromDayOfWeek = jobExtraDataAdvancedScheduleSlot.FromDayOfWeek,
                    FromTime = jobExtraDataAdvancedScheduleSlot.FromTime,
                    ToDayOfWeek = jobExtraDataAdvancedScheduleSlot.ToDayOfWeek,
                    ToTime = jobExtraDataAdvancedScheduleSlot.ToTime
                };
                // La añadimos al calendarío...
                keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot);
            }
            // Devolvemos el calendario...
            return keyAdvancedSchedule;
        }
    }
}

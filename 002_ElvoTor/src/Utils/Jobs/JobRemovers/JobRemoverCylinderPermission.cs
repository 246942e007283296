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
	/// Cancels a queued cylinder-side permission change for a key. The first half of a two-part
	/// access is reverted, Minus to ON and Plus to OFF, while the second half is kept.
	/// </summary>
	public class JobRemoverCylinderPermission : JobRemoverBase
	{

		public JobRemoverCylinderPermission()
		{
		}


		/// <summary>
		/// The accesses are saved first. The job is then removed through the dynamic-key job
		/// service, and the key's job status is refreshed, not the cylinder's.
		/// </summary>
		public void RemoveJob(Job job)
		{
            // Obtenemos los servicios que vamos a necesitar...
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // Obtenemos la llave electrónica afectada...
            ElectronicKey electronicKey = job.ElectronicKey;

            // Obtenemos el cilindro afectado...
            Cylinder cylinder = job.Cylinder;

            // Ahora obtenemos los accesos de la llave...
            Accesses accesses = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

            // Obtenemos el acceso correspondiente...
            AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);

            // Obtenemos el tipo de acceso definitivo (Lado A ó Lado B dependiendo de donde se haya programado...
            AccessType accessType = accessTypes.A;
            // Side A is used for any CylinderSide other than B. The same side is written back
            // below.
            if (job.CylinderSide == LockchartAccessSide.B)
            {
                // El acceso se ha programado en el Lado B...
                accessType = accessTypes.B;
            }

			//Eliminar lo que hayamos introducido salvo el opuesto del acceso de la llave
            switch (accessType)
            {
                // For example, Minus_Plus becomes ON_Plus and Plus_Minus becomes OFF_Minus.
                // Single-part values, and pairs whose first half is already ON or OFF, are saved
                // unchanged.
                case AccessType.Minus_ON:
                    accessType = AccessType.ON_ON;
                    break;

                case AccessType.Minus_OFF:
                    accessType = AccessType.ON_OFF;
                    break;

                case AccessType.Minus_Minus:
                    accessType = AccessType.ON_Minus;
                    break;

                case AccessType.Minus_Plus:
                    accessType = AccessType.ON_Plus;
                    break;

                case AccessType.Plus_ON:
                    accessType = AccessType.OFF_ON;
                    break;

                case AccessType.Plus_OFF:
                    accessType = AccessType.OFF_OFF;
                    break;

                case AccessType.Plus_Minus:
                    accessType = AccessType.OFF_Minus;
                    break;

                case AccessType.Plus_Plus:
                    accessType = AccessType.OFF_Plus;
                    break;
            }

            // Establecemos el nuevo acceso...
            if (job.CylinderSide == LockchartAccessSide.B)
            {
                // Se ha programado en el lado B...
                accessTypes.B = accessType;
            }
            else
            {
                // Se ha programado en el lado A...
                accessTypes.A = accessType;
            }

            // Establecemos el acceso en los accesos de la llave...
            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);

            // Actualizamos los accesos en la base de datos...
            accessesService.UpdateAccesses(accesses);

            // Eliminamos el trabajo de la cola de transmisión...
            DynamicKeyJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo de la llave si es necesario...
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
		}
	}
}

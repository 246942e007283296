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
	/// Cancels a queued access revocation for one key on one cylinder side by turning the pending
	/// Minus back into ON.
	/// </summary>
	public class JobRemoverRemoveElectronicKeyPermission : JobRemoverBase
	{

		public JobRemoverRemoveElectronicKeyPermission()
		{
		}


		public void RemoveJob(Job job)
		{
            // Obtenemos los servicios que vamos a necesitar...
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // Obtenemos el cilindro afectado...
            Cylinder cylinder = job.Cylinder;

            // Obtenemos la llave electrónica afectada...
            ElectronicKey electronicKey = job.ElectronicKey;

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

			//Eliminar lo que está en direccion contraria del acceso de la llave
            switch (accessType)
            {
                // Only the second half, or a plain Minus, is reverted and the first half is kept.
                // For example, Plus_Minus becomes Plus_ON and Minus_Minus becomes Minus_ON. Any
                // value not listed is saved unchanged.
                case AccessType.Minus:
                    accessType = AccessType.ON;
                    break;

                case AccessType.ON_Minus:
                    accessType = AccessType.ON_ON;
                    break;

                case AccessType.OFF_Minus:
                    accessType = AccessType.OFF_ON;
                    break;

                case AccessType.Minus_Minus:
                    accessType = AccessType.Minus_ON;
                    break;

                case AccessType.Plus_Minus:
                    accessType = AccessType.Plus_ON;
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
            CylinderJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo del cilindro...
            ResetCylinderJobStatusIfNeeded(cylinder);
		}
	}
}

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
	/// Cancels a queued access grant for one key on one cylinder side by turning the pending Plus
	/// back into OFF.
	/// </summary>
	public class JobRemoverAddElectronicKeyPermission : JobRemoverBase
	{

		public JobRemoverAddElectronicKeyPermission()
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

			//De + para atrás
            switch (accessType)
            {
                // Each pending Plus half reverts to OFF while the other half is kept. For example,
                // ON_Plus becomes ON_OFF and Minus_Plus becomes Minus_OFF. Any value not listed is
                // written back unchanged.
                case AccessType.Plus:
                    accessType = AccessType.OFF;
                    break;

                case AccessType.ON_Plus:
                    accessType = AccessType.ON_OFF;
                    break;

                case AccessType.OFF_Plus:
                    accessType = AccessType.OFF_OFF;
                    break;

                case AccessType.Minus_Plus:
                    accessType = AccessType.Minus_OFF;
                    break;

                case AccessType.Plus_Plus:
                    accessType = AccessType.Plus_OFF;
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

using System.Collections.Generic;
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
	/// Cancels a queued key-group grant on a cylinder side. The group's own access is reverted
	/// first, then the access of every key in the group, and only then is the job dequeued.
	/// </summary>
	public class JobRemoverAddKeyGroupPermission : JobRemoverBase
	{

		public JobRemoverAddKeyGroupPermission()
		{
		}


		public void RemoveJob(Job job)
		{
            // Obtenemos los servicios que vamos a necesitar...
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            // Obtenemos el cilindro afectado...
            Cylinder cylinder = job.Cylinder;
            
            // Obtenemos el grupo de llaves afectado...
            KeyGroup keyGroup = job.KeyGroup;

			// Ahora obtenemos los accesos del grupo de llaves...
			Accesses accesses = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);

			// Obtenemos el acceso correspondiente...
			AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);

			// Obtenemos el tipo de acceso definitivo (Lado A ó Lado B dependiendo de donde se haya programado...
			AccessType accessType = accessTypes.A;
			// Side A is used for any CylinderSide other than B. The same side applies to the group
			// entry and to each key entry.
			if (job.CylinderSide == LockchartAccessSide.B)
			{
				// El acceso se ha programado en el Lado B...
				accessType = accessTypes.B;
			}

			//De + para atrás
            if (accessType == AccessType.Plus)
            {
                // On the group entry only a plain Plus is stepped back to OFF. Any other value is
                // saved unchanged.
                accessType = AccessType.OFF;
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

            // Ahora obtenemos las llaves del grupo de llaves...
            IList<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
            // Each key's accesses are read, changed and saved separately, reusing the group's
            // local variables. If the group has no keys, only the group entry is changed.
            foreach (ElectronicKey electronicKey in electronicKeys)
            {
                // Ahora obtenemos los accesos de la llave...
                accesses = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

                // Obtenemos el acceso correspondiente...
                accessTypes = accesses.GetAccess(cylinder.AccessesIndex);

                // Obtenemos el tipo de acceso definitivo (Lado A ó Lado B dependiendo de donde se haya programado...
                accessType = accessTypes.A;
                if (job.CylinderSide == LockchartAccessSide.B)
                {
                    // El acceso se ha programado en el Lado B...
                    accessType = accessTypes.B;
                }

                // De + para atrás
                switch (accessType)
                {
                    // For each key, the Plus half reverts to OFF. For example, ON_Plus becomes
                    // ON_OFF and OFF_Plus becomes OFF_OFF. Values not listed are saved unchanged.
                    case AccessType.OFF_Plus:
                        accessType = AccessType.OFF_OFF;
                        break;

                    case AccessType.ON_Plus:
                        accessType = AccessType.ON_OFF;
                        break;

                    case AccessType.Plus:
                        accessType = AccessType.OFF;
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
            }

            // Eliminamos el trabajo de la cola de transmisión...
            CylinderJobsService.DeleteJob(job);

            // Reseteamos el estado del trabajo del cilindro...
            ResetCylinderJobStatusIfNeeded(cylinder);
		}
	}
}

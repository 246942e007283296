/*
 * Provides the shared services and job-status bookkeeping for the job removers. Each service
 * property fetches its implementation from the service locator on first read and caches it in a
 * private field for the life of the remover instance. After a subclass has deleted a job, it calls
 * the reset method for the element the job belonged to. That method queries the jobs still queued
 * and rewrites the cylinder's or dynamic key's job status from them, so the deletion has to happen
 * first for the status to reflect it.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverBase
    {

        private IDynamicKeyJobsService dynamicKeyJobsService;
        protected IDynamicKeyJobsService DynamicKeyJobsService
        {
            get
            {
                // The locator is asked only while the field is null, so a null answer would be
                // requested again on every read.
                if (this.dynamicKeyJobsService == null) this.dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                return this.dynamicKeyJobsService;
            }
        }


        private ICylinderJobsService cylinderJobsService;
        protected ICylinderJobsService CylinderJobsService
        {
            get
            {
                if (this.cylinderJobsService == null) this.cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                return this.cylinderJobsService;
            }
        }


        private IElectronicKeysService electronicKeysService;
        protected IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this.electronicKeysService == null) this.electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                return this.electronicKeysService;
            }
        }


        private ICylindersService cylindersService;
        protected ICylindersService CylindersService
        {
            get
            {
                if (this.cylindersService == null) this.cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                return this.cylindersService;
            }
        }


        private IMessageManager messageManager;
        protected IMessageManager MessageManager
        {
            get
            {
                if (this.messageManager == null) this.messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                return this.messageManager;
            }
        }



        public JobRemoverBase()
		{
		}

        /// <summary>
        /// Leaves the key untouched while any pending job remains for it. Otherwise the status
        /// becomes None, except when the key is the one currently being edited in the lockchart,
        /// which gets CurrentKey instead.
        /// </summary>
        protected void ResetDynamicKeyJobStatusIfNeeded(ElectronicKey dynamicKey)
        {
            if (!DynamicKeyJobsService.AreTherePendingJobsForDynamicKey(dynamicKey.IDSystem, dynamicKey.ID, null))
            {
                // No hay trabajos pendientes para la llave dinámica...
                if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                {
                    dynamicKey.JobElementStatus = JobElementStatus.None;
                }
                else if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID != dynamicKey.ID)
                {
                    dynamicKey.JobElementStatus = JobElementStatus.None;
                }
                else
                {
                    dynamicKey.JobElementStatus = JobElementStatus.CurrentKey;
                }

                // Both service updates run before the status-changed message is sent, so the
                // message goes out only after the new status has been saved.
                ElectronicKeysService.UpdateElectronicKey(dynamicKey);
                ElectronicKeysService.UpdateEntity(dynamicKey);

                // Notificamos  que el estado del trabajo de la llave dinámica a cambiado...
                MessageManager.Send<DynamicKeyJobElementStatusChangedMessage>(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));
            }
        }

        /// <summary>
        /// Maps the two queue checks to a status: neither gives None, pending with or without
        /// planned gives CylinderPending, and planned alone gives CylinderPlanned. For example,
        /// pending false and planned true ends in the third branch with CylinderPlanned. The four
        /// branches cover every combination, so each call saves the cylinder exactly once.
        /// </summary>
        protected void ResetCylinderJobStatusIfNeeded(Cylinder cylinder)
        {
            bool areTherePendingJobsForCylinder = CylinderJobsService.AreTherePendingJobsForCylinder(cylinder.IDSystem, cylinder.ID, null);
            bool areTherePlannedJobsForCylinder = CylinderJobsService.AreTherePlannedJobsForCylinder(cylinder.IDSystem, cylinder.ID, null);

            if ((!areTherePendingJobsForCylinder) && (!areTherePlannedJobsForCylinder))
            {
                // No hay nada pendiente para el cilindro (ni en la cola de edición ni en la cola de transmisión, por lo que podemos quitarle el estado...
                cylinder.JobElementStatus = JobElementStatus.None;
                CylindersService.UpdateCylinder(cylinder);
                return;
            }

            if ((areTherePendingJobsForCylinder) && (areTherePlannedJobsForCylinder))
            {
                // Hay trabajos pendientes tanto en la cola de edición como en la de transmisión...
                cylinder.JobElementStatus = JobElementStatus.CylinderPending;
                CylindersService.UpdateCylinder(cylinder);
                return;
            }

            if ((!areTherePendingJobsForCylinder) && (areTherePlannedJobsForCylinder))
            {
                // No se han encontrado trabajos para el cilindro en la cola de transmisión y hay trabajos para el cilindro en la cola de edición...
                cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                CylindersService.UpdateCylinder(cylinder);
                return;
            }

            if ((areTherePendingJobsForCylinder) && (!areTherePlannedJobsForCylinder))
            {
                cylinder.JobElementStatus = JobElementStatus.CylinderPending;
                CylindersService.UpdateCylinder(cylinder);
                return;
            }
        }

    }
}

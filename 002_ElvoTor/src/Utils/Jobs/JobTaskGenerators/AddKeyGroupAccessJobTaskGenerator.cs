/*
 * Builds the ordered key task list for one cylinder side when a key group's access to that
 * cylinder is Minus or Plus. GenerateJobTasks reads the group's access and picks the side A or
 * side B lock identifiers. It then calls private helpers that each fetch the group's electronic
 * keys through the service locator and append one task per qualifying key to the shared list.
 * Minus deletes the group from LOAK and lists granted member keys there one by one. Plus does the
 * reverse and also lists denied member keys in LOUK. Every run ends with a read of the cylinder
 * list sizes.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.UIModel.CKeyTasks;
using System.Collections.Generic;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Services;
using ElvoTor.Types.Accesses;
using ElvoTor.Common;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Systems;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    /// <summary>
    ///     The job task generator to generate the tasks list for <see cref="DataModel.JobTypes.AddKeyGroupAccessJob"/>.
    /// </summary>
    public class AddKeyGroupAccessJobTaskGenerator: JobTaskGeneratorBase
    {

        #region Constructors

        public AddKeyGroupAccessJobTaskGenerator()
        {
        }

        #endregion //Constructors


        #region Public methods

        /// <summary>
        /// Returns a new list; the group's access cell is looked up by the cylinder's AccessesIndex
        /// and the job's side. Only Minus and Plus produce group and key tasks; any other access
        /// value yields a list holding just the final ReadListSizes task.
        /// </summary>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            var tasks = new List<CKeyTaskInformation>();

            var access = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, job.IDAuxElement).GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide);

            // Side A identifiers are the default and only side B overrides them, so any other side
            // value uses side A.
            int lockgroup = job.Cylinder.BRISANIAGroupA;
            int lockuid = job.Cylinder.CLIQUIDA;
            if (job.CylinderSide == LockchartAccessSide.B)
            {
                lockgroup = job.Cylinder.BRISANIAGroupB;
                lockuid = job.Cylinder.CLIQUIDB;
            }

            // The group delete comes first, followed by an AddKeyToLOAK for every member key whose
            // own access grants entry; e.g. group Minus with one key at ON and one at OFF gives
            // DeleteKeyGroupFromLOAK, then AddKeyToLOAK for the ON key only.
            if (access == AccessType.Minus)
            {
                var task = new CKeyTaskDeleteKeyGroupFromLOAK(job.Cylinder.CLIQFCode, lockgroup, lockuid, job.KeyGroup.CLIQFCode, job.KeyGroup.BRISANIAGroup);

                tasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyGroupFromLOAK, task));

                AddKeyTasksByKeyGroup(tasks, job.KeyGroup, job.Cylinder, job.CylinderSide);
            }
            else if (access == AccessType.Plus)
            {
                // Per-key LOAK entries of granted member keys are deleted before the group is
                // added, and denied member keys are then listed in LOUK, so the order is key
                // deletions, group add, LOUK additions, read.
                DeleteKeyTasksByKeyGroup(tasks, job.KeyGroup, job.Cylinder, job.CylinderSide);

                var task = new CKeyTaskAddKeyGroupToLOAK(job.Cylinder.CLIQFCode, lockgroup, lockuid, job.KeyGroup.CLIQFCode, job.KeyGroup.BRISANIAGroup);

                tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyGroupToLOAK, task));

                AddUnauthorizedKeyTasksByKeyGroup(tasks, job.KeyGroup, job.Cylinder, job.CylinderSide);
            }

            // Appended on every path, including when neither Minus nor Plus matched, so the
            // returned list is never empty.
            var readTask = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, lockgroup, lockuid);

            tasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, readTask));

            return tasks;
        }

        /// <summary>
        /// Appends an AddKeyToLOAK task for each member key that passes the filters and whose
        /// access at this side is ON or one of the four values ending in _ON; the list is changed
        /// in place and nothing is returned.
        /// </summary>
        private void AddKeyTasksByKeyGroup(List<CKeyTaskInformation> tasks, KeyGroup keyGroup, Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            // Both services are resolved from the locator on every call of this helper.
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            var keys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

            for (int i = 0, count = keys.Count; i < count; i++)
            {
                var key = keys[i];

                if (key.ProgrammedMode != CLIQAPIProgrammingMode.Functional) //Not adding electronic keys programmed for cilynder setting into cylinder
                    continue;

                // Keys without a positive group number or UID are skipped, since both values go
                // into the LOAK task.
                if (key.BRISANIAGroup <= 0)
                    continue;
                if (key.CLIQUID <= 0)
                    continue;
                // Broken or lost keys get no LOAK entry in this pass.
                if (key.Status == KeyStatus.Broken || key.Status == KeyStatus.Lost)
                    continue;

                var accesses = accessesService.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID);
                var access = accesses.GetAccess(cylinder.AccessesIndex, cylinderSide);

                int lockgroup = cylinder.BRISANIAGroupA;
                int lockuid = cylinder.CLIQUIDA;
                if (cylinderSide == LockchartAccessSide.B)
                {
                    lockgroup = cylinder.BRISANIAGroupB;
                    lockuid = cylinder.CLIQUIDB;
                }

                // Any other access value, such as OFF or Plus_OFF, adds nothing; continue and
                // break both just move on to the next key here.
                switch (access)
                {
                    case AccessType.ON:
                    case AccessType.OFF_ON:
                    case AccessType.ON_ON:
                    case AccessType.Minus_ON:
                    case AccessType.Plus_ON:
                        {
                            var task = new CKeyTaskAddKeyToLOAK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID);

                            tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOAK, task));
                        }
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Counterpart of AddKeyTasksByKeyGroup for denied keys: keys whose access at this side is
        /// OFF or one of the four values ending in _OFF get an AddKeyToLOUK task. It does not check
        /// Status, so broken or lost keys are included.
        /// </summary>
        private void AddUnauthorizedKeyTasksByKeyGroup(List<CKeyTaskInformation> tasks, KeyGroup keyGroup, Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            var keys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

            for (int i = 0, count = keys.Count; i < count; i++)
            {
                var key = keys[i];

                if (key.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                    continue;

                if (key.BRISANIAGroup <= 0)
                    continue;
                if (key.CLIQUID <= 0)
                    continue;

                var accesses = accessesService.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID);
                var access = accesses.GetAccess(cylinder.AccessesIndex, cylinderSide);

                int lockgroup = cylinder.BRISANIAGroupA;
                int lockuid = cylinder.CLIQUIDA;
                if (cylinderSide == LockchartAccessSide.B)
                {
                    lockgroup = cylinder.BRISANIAGroupB;
                    lockuid = cylinder.CLIQUIDB;
                }

                switch (access)
                {
                    case AccessType.OFF:
                    case AccessType.OFF_OFF:
                    case AccessType.ON_OFF:
                    case AccessType.Minus_OFF:
                    case AccessType.Plus_OFF:
                        {
                            var task = new CKeyTaskAddKeyToLOUK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID);

                            tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOUK, task));
                        }
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Uses the same filters and the same ON set as AddKeyTasksByKeyGroup but emits
        /// DeleteKeyFromLOAK tasks; GenerateJobTasks calls it before adding the group. Status is
        /// not checked here either.
        /// </summary>
        private void DeleteKeyTasksByKeyGroup(List<CKeyTaskInformation> tasks, KeyGroup keyGroup, Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            var keys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

            for (int i = 0, count = keys.Count; i < count; i++)
            {
                var key = keys[i];

                if (key.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                    continue;

                if (key.BRISANIAGroup <= 0)
                    continue;
                if (key.CLIQUID <= 0)
                    continue;

                var accesses = accessesService.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID);
                var access = accesses.GetAccess(cylinder.AccessesIndex, cylinderSide);

                int lockgroup = cylinder.BRISANIAGroupA;
                int lockuid = cylinder.CLIQUIDA;
                if (cylinderSide == LockchartAccessSide.B)
                {
                    lockgroup = cylinder.BRISANIAGroupB;
                    lockuid = cylinder.CLIQUIDB;
                }

                switch (access)
                {
                    case AccessType.ON:
                    case AccessType.OFF_ON:
                    case AccessType.ON_ON:
                    case AccessType.Minus_ON:
                    case AccessType.Plus_ON:
                        {
                            var task = new CKeyTaskDeleteKeyFromLOAK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID);

                            tasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOAK, task));
                        }
                        break;
                    default:
                        continue;
                }
            }
        }

        #endregion //Public methods
    }
}

/*
 * Builds the ordered task list that reprograms one side of a cylinder from stored access data.
 * GenerateJobTasks picks the side A or B identifiers and list sizes, then queues either a
 * list-size write or two clearing deletes. It next walks every key line of the cylinder's system.
 * AddKeyGroupTasksByKeyLine adds a LOAK entry for each granted key group and passes that outcome
 * to AddKeyTasksByKeyGroup, which adds per-key LOAK or LOUK entries only where a key's access
 * differs from its group's. The key line and key group services are resolved lazily and cached in
 * fields, and the list ends with a read of the list sizes.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.ListSizes;
using System.Collections.Generic;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    /// <summary>
    ///     The job task generator to generate the tasks list for reprogramming a cylinder.
    /// </summary>
    public class ReprogramCylinderJobTaskGenerator : JobTaskGeneratorBase
    {
        #region Private members

        /// <summary>
        /// Null until first use; the properties below resolve each service once and keep it for
        /// later calls.
        /// </summary>
        private IKeyLinesService _keyLinesService = null;
        private IKeyGroupsService _keyGroupsService = null;

        #endregion //Private members


        #region Constructors

        public ReprogramCylinderJobTaskGenerator()
        {
        }

        #endregion //Constructors


        #region Private properties

        private IKeyLinesService KeyLineService
        {
            get
            {
                if (_keyLinesService == null)
                    _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

                return _keyLinesService;
            }
        }

        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (_keyGroupsService == null)
                    _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();

                return _keyGroupsService;
            }
        }

        #endregion //Private properties

        #region Public methods

        /// <summary>
        /// Returns a new list whose last task is always ReadListSizes, after the size or clearing
        /// tasks and the tasks of all key lines in the order the service returns them.
        /// </summary>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            var tasks = new List<CKeyTaskInformation>();

            int lockgroup = job.Cylinder.BRISANIAGroupA;
            int lockuid = job.Cylinder.CLIQUIDA;
            // The list sizes follow the same side selection as the group and UID, so side B uses
            // ListSizesB.
            CylinderListSizes listsizes = job.Cylinder.ListSizesA;

            if (job.CylinderSide == LockchartAccessSide.B)
            {
                lockgroup = job.Cylinder.BRISANIAGroupB;
                lockuid = job.Cylinder.CLIQUIDB;
                listsizes = job.Cylinder.ListSizesB;
            }

            // With complete lists the sizes are written to the cylinder. Otherwise both lists are
            // cleared instead and no size write is queued. Either way the key groups and keys of
            // every key line are then listed again.
            if (listsizes.HasCompleteLists())
            {
                // ListSizesUtils converts the stored sizes into the CLIQ API write format, and the
                // cylinder's ASIC version is passed along with them.
                var cliqapilistsizes = new ListSizesUtils().CylinderListSizesToCLIQAPIWriteCylinderListSizes(listsizes);
                var task = new CKeyTaskWriteCylinderListSizes(job.Cylinder.CLIQFCode, lockgroup, lockuid, cliqapilistsizes, job.Cylinder.ASICVersion);

                tasks.Add(new CKeyTaskInformation(CKeyTaskType.WriteListSizes, task));
            }
            else
            {
                var deleteFromLOUKTask = new CKeyTaskDeleteKeyFromLOUK(job.Cylinder.CLIQFCode, lockgroup, lockuid, CLIQAPIFCode.Unknown, 0, 0);

                tasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOUK, deleteFromLOUKTask));

                var deleteFromLOAKTask = new CKeyTaskDeleteKeyFromLOAK(job.Cylinder.CLIQFCode, lockgroup, lockuid, CLIQAPIFCode.Unknown, 0, 0);

                tasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOAK, deleteFromLOAKTask));
            }

            // tasks is reassigned from each call, but the helper appends to and returns the same
            // list it receives.
            var keyLines = KeyLineService.GetKeyLinesBySystem(job.Cylinder.IDSystem);

            for (int i = 0, count = keyLines.Count; i < count; i++)
                tasks = AddKeyGroupTasksByKeyLine(job.Cylinder, lockgroup, lockuid, job.CylinderSide, keyLines[i], tasks);

            var readTask = new CKeyTaskReadCylinderListSizes(job.Cylinder.CLIQFCode, lockgroup, lockuid);

            tasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, readTask));

            return tasks;
        }

        #endregion //Public methods


        #region Private methods

        /// <summary>
        /// For each key group of this line, in service order, appends an optional AddKeyGroupToLOAK
        /// followed by that group's key tasks; a group with a non-positive group number is skipped
        /// entirely, keys included.
        /// </summary>
        private List<CKeyTaskInformation> AddKeyGroupTasksByKeyLine(Cylinder cylinder, int lockgroup, int lockuid, LockchartAccessSide cylinderSide, KeyLine keyLine, List<CKeyTaskInformation> tasks)
        {
            var keyGroups = KeyGroupsService.GetKeyGroupsByKeyLine(keyLine);

            for (int i = 0, count = keyGroups.Count; i < count; i++)
            {
                var keyGroup = keyGroups[i];

                if (keyGroup.BRISANIAGroup <= 0)
                    continue;

                var access = AccessesService.GetAccessesByID(keyGroup.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID).GetAccess(cylinder.AccessesIndex, cylinderSide);

                // Only plain ON or Plus count as granted for a group; compound values such as
                // ON_OFF leave keyGroupAdded false.
                bool keyGroupAdded = access == AccessType.ON || access == AccessType.Plus;

                if (keyGroupAdded)
                {
                    var task = new CKeyTaskAddKeyGroupToLOAK(cylinder.CLIQFCode, lockgroup, lockuid, keyGroup.CLIQFCode, keyGroup.BRISANIAGroup);

                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyGroupToLOAK, task));
                }

                tasks = AddKeyTasksByKeyGroup(cylinder, lockgroup, lockuid, cylinderSide, keyGroup, keyGroupAdded, tasks);
            }

            return tasks;
        }

        /// <summary>
        /// Emits tasks only for keys that differ from their group: a granted key gets AddKeyToLOAK
        /// only when the group was not added, and a denied key gets AddKeyToLOUK only when it was.
        /// For example, a key at OFF_Plus yields nothing under a group at ON, but AddKeyToLOAK
        /// under a group at OFF.
        /// </summary>
        private List<CKeyTaskInformation> AddKeyTasksByKeyGroup(Cylinder cylinder, int lockgroup, int lockuid, LockchartAccessSide cylinderSide, KeyGroup keyGroup, bool keyGroupAdded, List<CKeyTaskInformation> tasks)
        {
            var keys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

            for (int i = 0, count = keys.Count; i < count; i++)
            {
                var key = keys[i];

                // Status is not checked here, so broken or lost keys are still considered.
                if (key.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                    continue;
                if (key.BRISANIAGroup <= 0)
                    continue;
                if (key.CLIQUID <= 0)
                    continue;

                var access = AccessesService.GetAccessesByID(key.IDSystem, AccessesKeyType.ElectronicKey, key.ID).GetAccess(cylinder.AccessesIndex, cylinderSide);

                // The ten granted values are ON, Plus and every pair whose second part is ON or
                // Plus; the ten denied values are OFF, Minus and every pair ending in OFF or
                // Minus. Values outside both sets add no task.
                switch (access)
                {
                    case AccessType.ON:
                    case AccessType.Plus:
                    case AccessType.OFF_ON:
                    case AccessType.OFF_Plus:
                    case AccessType.ON_ON:
                    case AccessType.ON_Plus:
                    case AccessType.Minus_ON:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_ON:
                    case AccessType.Plus_Plus:
                        if (!keyGroupAdded)
                        {
                            var task = new CKeyTaskAddKeyToLOAK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID);

                            tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOAK, task));
                        }
                        break;
                    case AccessType.OFF:
                    case AccessType.Minus:
                    case AccessType.OFF_OFF:
                    case AccessType.OFF_Minus:
                    case AccessType.ON_OFF:
                    case AccessType.ON_Minus:
                    case AccessType.Minus_OFF:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_OFF:
                    case AccessType.Plus_Minus:
                        if (keyGroupAdded)
                        {
                            var task = new CKeyTaskAddKeyToLOUK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID);

                            tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOUK, task));
                        }
                        break;
                    default:
                        break;
                }
            }

            return tasks;
        }

        #endregion //Private methods
    }
}

/*
 * Handles a job that gives an electronic key access to one side of a cylinder. It turns the
 * pending access on that side into its programmed form, saves it, and records an access-change
 * event. When the job has a second key task, it reads that task's data block to get the cylinder's
 * list sizes. It then recounts the list entries expected from key lines, key groups and electronic
 * keys. If the counts differ from the cylinder's reported current sizes, it queues a reprogramming
 * job; otherwise it stores the sizes on that side. Services come from ServiceLocator and from the
 * lazy properties inherited from JobProcessorBase.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using System;
using ElvoTor.Context;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Keys;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using System.Collections.ObjectModel;
using ElvoTor.CLIQApi.Exceptions;
using System.Collections.Generic;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Stateless apart from the cached services inherited from JobProcessorBase, so one instance
    /// can process successive jobs.
    /// </summary>
    public class JobProcessorAddKeyPermission : JobProcessorBase
    {
        #region Constructors

        public JobProcessorAddKeyPermission()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false only when the recount disagrees with the cylinder and a reprogramming job
        /// was queued; every other completed path returns true. numTotalJobs is compared with the
        /// jobs still queued for the same cylinder side, so only the last of them triggers the
        /// recount. Any exception is logged and then rethrown.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            try
            {
                var cylinder = job.Cylinder;
                var cylinderSide = job.CylinderSide;
                var keyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                var cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
                ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
                // The second task in this list, if present, is the one whose data block holds the
                // cylinder's list sizes.
                var cKeyTasks = keyTasksService.GetCKeyTasksByJob(job);
                var electronicKey = job.ElectronicKey;
                // Loads the key's access record, then swaps only the entry at this cylinder's
                // AccessesIndex before writing the whole record back.
                var accesses = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                AccessTypes accessTypes1 = accesses.GetAccess(cylinder.AccessesIndex);
                AccessTypes accessTypes2 = AccessTypes.GetEmpty();
                // Converts the pending "Plus" state on the job's side into its "ON" counterpart.
                // This throws for any value without a mapping, before anything is saved.
                accessTypes2 = GetAccessTypesByPermission(accessTypes1, cylinderSide);
                accesses.SetAccess(cylinder.AccessesIndex, accessTypes2);
                AccessesService.UpdateAccesses(accesses);
                // The event is stamped with the local time and the currently authenticated key,
                // and is recorded before any list-size check, so it is logged even if a reprogram
                // is queued later.
                EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.ElectronicKey, job.ElectronicKey.ID, EventAccessChangeType.SettingAccessProgrammed);
                // With a single key task there is no data block to read, so the job ends here as
                // successful.
                if (cKeyTasks.Count > 1)
                {
                    // Reads block 1 of the second task from the system key port. The task mark is
                    // narrowed to short for the call.
                    CLIQAPIReadTaskFromCKeyResultInformation readDataBlock = cliqApi.CKeyTasks.ReadCKeyTaskDataBlock(CLIQAPIPDPort.SystemKey, (short)cKeyTasks[1].TaskMark, 1);

                    if (readDataBlock.Data != null)
                    {
                        if (readDataBlock.Data.Length != 0)
                        {
                            CylinderListSizes cylinderListSizes = new CylinderListSizes();

                            // Two block layouts are accepted, made of little-endian 16-bit words.
                            // The 24-byte form has a SysLog maximum at offset 10, which pushes the
                            // current sizes to offsets 12, 14, 16 and 20. The 20-byte form has no
                            // SysLog word, so the current sizes sit at offsets 10 to 16. Offsets 8
                            // and 18 are not read in either layout. Any other length leaves the
                            // new CylinderListSizes with its default values.
                            if (readDataBlock.Data.Length == 24)
                            {
                                cylinderListSizes.LOAKMaxSize = GetWordFromData(readDataBlock.Data, 0);
                                cylinderListSizes.LOUKMaxSize = GetWordFromData(readDataBlock.Data, 2);
                                cylinderListSizes.NATMaxSize = GetWordFromData(readDataBlock.Data, 4);
                                cylinderListSizes.FATMaxSize = GetWordFromData(readDataBlock.Data, 6);
                                cylinderListSizes.SysLogMaxSize = GetWordFromData(readDataBlock.Data, 10);
                                cylinderListSizes.LOAKCurrentSize = GetWordFromData(readDataBlock.Data, 12);
                                cylinderListSizes.LOUKCurrentSize = GetWordFromData(readDataBlock.Data, 14);
                                cylinderListSizes.NATCurrentSize = GetWordFromData(readDataBlock.Data, 16);
                                cylinderListSizes.FATCurrentSize = GetWordFromData(readDataBlock.Data, 20);
                            }
                            else if (readDataBlock.Data.Length == 20)
                            {
                                cylinderListSizes.LOAKMaxSize = GetWordFromData(readDataBlock.Data, 0);
                                cylinderListSizes.LOUKMaxSize = GetWordFromData(readDataBlock.Data, 2);
                                cylinderListSizes.NATMaxSize = GetWordFromData(readDataBlock.Data, 4);
                                cylinderListSizes.FATMaxSize = GetWordFromData(readDataBlock.Data, 6);
                                cylinderListSizes.SysLogMaxSize = 0;
                                cylinderListSizes.LOAKCurrentSize = GetWordFromData(readDataBlock.Data, 10);
                                cylinderListSizes.LOUKCurrentSize = GetWordFromData(readDataBlock.Data, 12);
                                cylinderListSizes.NATCurrentSize = GetWordFromData(readDataBlock.Data, 14);
                                cylinderListSizes.FATCurrentSize = GetWordFromData(readDataBlock.Data, 16);
                            }

                            // Loads every cylinder job of the system so the code can look for a
                            // queued reprogram of this same cylinder side.
                            List<Job> cylinderJobs = new List<Job>(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(cylinder.IDSystem));
                            // Si hay un job de reprogramar el cilindro, lo siguiente que va hacer el CM es quitar permisos porque después es reprogramar el cilindro, por tanto ese mensaje está de mas
                            if (cylinderJobs.FindAll(e => e.Cylinder == cylinder && e.Reason == JobReason.Reprogramming && e.CylinderSide == cylinderSide).Count != 0)
                            {
                                // Returning here also skips the recount and leaves the stored list
                                // sizes untouched.
                                return true;
                            }

                            // Collects the jobs still queued for this cylinder and side. Adding
                            // one for the current job gives, for example, 3 queued + 1 =
                            // numTotalJobs of 4, which marks this as the last pending job and runs
                            // the check.
                            List<Job> jobPermiss = new List<Job>(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(job.IDSystem))
                                                                .FindAll(e => e.Cylinder == job.Cylinder && e.CylinderSide == job.CylinderSide);

                            if ((jobPermiss.Count + 1) == numTotalJobs )
                            {
                                ObservableCollection<KeyLine> keyLines = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLinesBySystem(job.IDSystem);

                                int countKeyLines = keyLines.Count;
                                // The A count starts at 2, or at 1 when the transceiver returns no
                                // Level3CKey group for the system. Matching key groups and keys
                                // are then added on top of this base. The B count starts at zero.
                                int countOpeningKeyA = 2;
                                int countOpeningKeyB = 0;
                                var groupCyl = ICLIQAPITransceiver.GetGroup(job.IDSystem, CLIQAPIFCode.Level3CKey, 1);
                                if (groupCyl == null)
                                {
                                    countOpeningKeyA = 1;
                                }

                                // Only key lines created automatically, and with a non-empty
                                // access for this cylinder, contribute to the counts.
                                for (int i = 0; i < countKeyLines; i++)
                                {
                                    KeyLine keyLine = keyLines[i];

                                    if (keyLine.CreationMode != KeyCreationMode.Manually)
                                    {
                                        var accessesKey = AccessesService.GetAccessesByID(
                                            keyLine.IDSystem,
                                            AccessesKeyType.KeyLine,
                                            keyLine.ID
                                            );

                                        AccessTypes AccessKeyTypeLine = accessesKey.GetAccess(job.Cylinder.AccessesIndex);

                                        if (!(AccessKeyTypeLine.IsEmpty()))
                                        {
                                            /* Contando L1.1, L2CK*/
                                            if (job.CylinderSide == LockchartAccessSide.A)
                                            {
                                                // Each key line is counted twice through the same
                                                // helper. Value 1 adds to the A count and value 2
                                                // adds to the B count, with the running total passed
                                                // in and returned each time. Side A passes the
                                                // cylinder's A group and UID.
                                                countOpeningKeyA = CountOpeningKeyLines(cylinder, cylinder.CLIQGroupA, cylinder.CLIQUIDA, job.CylinderSide, keyLine,
                                                     1,/* descartando que puede ser L1.1 que intermite*/countOpeningKeyA);

                                                countOpeningKeyB = CountOpeningKeyLines(cylinder, cylinder.CLIQGroupA, cylinder.CLIQUIDA, job.CylinderSide, keyLine,
                                                    2,/* descartando final del cilindro*/ countOpeningKeyB);
                                            }
                                            /* Contando L2.3, L3CK*/
                                            if (job.CylinderSide == LockchartAccessSide.B)
                                            {
                                                // Side B runs the same two counts, this time passing
                                                // the cylinder's B group and UID.
                                                countOpeningKeyA = CountOpeningKeyLines(cylinder, cylinder.CLIQGroupB, cylinder.CLIQUIDB, job.CylinderSide, keyLine,
                                                     1,/* descartando que puede ser L1.1 que intermite*/countOpeningKeyA);

                                                countOpeningKeyB = CountOpeningKeyLines(cylinder, cylinder.CLIQGroupB, cylinder.CLIQUIDB, job.CylinderSide, keyLine,
                                                    2,/* descartando final del cilindro*/ countOpeningKeyB);
                                            }

                                        }
                                    }
                                }


                                // Either count differing from the current size the cylinder
                                // reported means the cylinder's lists no longer match the
                                // lockchart. The code calls Reset on the system's cylinder jobs,
                                // queues a reprogram for this side, marks the cylinder planned,
                                // tells the user, and refreshes job notifications.
                                if ((countOpeningKeyB != cylinderListSizes.LOUKCurrentSize) || (countOpeningKeyA != cylinderListSizes.LOAKCurrentSize))
                                {
                                    var jobActions = ServiceLocator.Current.GetService<IJobActions>();
                                    ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(cylinder.IDSystem);
                                    jobActions.CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, cylinderSide);

                                    cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                    cylinderService.UpdateCylinder(cylinder);
                                    MessageDialogManager.ShowInformation(LanguageManager[StringIdDataModel.CylinderNeedReprogramming]);
                                    ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshJobNotificationsMessage());

                                    // Logs both computed counts next to the cylinder's values so
                                    // the mismatch can be traced.
                                    LogManager.LogTechnical("[JobProcessorAddKeyPermission] Process called.");
                                    LogManager.LogTechnical($"[JobProcessorAddKeyPermission] UserCylinder={countOpeningKeyB}, " +
                                                            $"CylinderValue={cylinderListSizes.LOUKCurrentSize}, " +
                                                            $"UserCylinder1.1={countOpeningKeyA}, " +
                                                            $"Cylinder1.1={cylinderListSizes.LOAKCurrentSize}");

                                    LogManager.LogTechnical("[JobProcessorAddKeyPermission] UserList>Cylinder");

                                    return false;
                                }

                                // The sizes read from the cylinder are saved only once the counts
                                // agree, and only on the side this job targets.
                                if (job.CylinderSide == LockchartAccessSide.A)
                                {
                                    cylinder.ListSizesA = cylinderListSizes;
                                    cylinderService.UpdateCylinder(cylinder);
                                }

                                if (job.CylinderSide == LockchartAccessSide.B)
                                {
                                    cylinder.ListSizesB = cylinderListSizes;
                                    cylinderService.UpdateCylinder(cylinder);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                // Logged here before rethrowing, so the caller still receives the failure.
                LogManager.LogException(exc);
                throw exc;
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Returns true when any of the LOAK, LOUK or NAT maximum sizes is zero. The FAT and SysLog
        /// maximums are not checked.
        /// </summary>
        private bool IsEmptyCylinderListSizes(CylinderListSizes cylinderListSizes)
        {
            if (cylinderListSizes.LOAKMaxSize == 0 || cylinderListSizes.LOUKMaxSize == 0 || cylinderListSizes.NATMaxSize == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the current value of the requested side and returns a copy built by
        /// AccessTypes.Get with only that side replaced. Each "Plus" suffix becomes "ON", for
        /// example ON_Plus becomes ON_ON and Plus becomes ON, while ON stays ON. Every other value
        /// throws.
        /// </summary>
        private AccessTypes GetAccessTypesByPermission(AccessTypes accessTypes, LockchartAccessSide cylinderSide)
        {
            AccessType accessType = accessTypes.A;

            if (cylinderSide == LockchartAccessSide.B)
            {
                accessType = accessTypes.B;
            }

            switch (accessType)
            {
                case AccessType.Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON);

                case AccessType.ON_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON_ON);

                case AccessType.OFF_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.OFF_ON);

                case AccessType.Minus_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Minus_ON);

                case AccessType.Plus_Plus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Plus_ON);

                case AccessType.ON:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON);

                default:
                    throw new Exception($"[JobProcessorAddKeyPermission]cylinderSide {cylinderSide} unsopported value");
            }
        }

        /// <summary>
        /// Adds this key line's contribution to the running count and returns it. Only key groups
        /// with CLIQGroup above zero are considered. A group whose access on this cylinder side is
        /// ON or Plus counts once when value is 1. Its electronic keys are then counted by
        /// CountOpeningElectronicAtKeyGroup, which is told whether the group itself grants access.
        /// </summary>
        private int CountOpeningKeyLines(Cylinder cylinder,int group,int uid,LockchartAccessSide cylinderSide, KeyLine keyLine,int value, int countOpeningKeyLines)
        {

            var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsByKeyLine(keyLine);

            int countKeyGroups = keyGroups.Count;

            for (int i = 0; i < countKeyGroups; i++)
            {
                KeyGroup keyGroup = keyGroups[i];

                if (keyGroup.CLIQGroup > 0)
                {
                    var keyGroupAccess = AccessesService.GetAccessesByID(keyGroup.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                    AccessType accessType = keyGroupAccess.GetAccess(cylinder.AccessesIndex, cylinderSide);
                    bool thereAreEmptyKeys = false;

                    // Only ON and Plus mark the group as granting. Paired states such as ON_ON do
                    // not set the flag.
                    switch (accessType)
                    {
                        case AccessType.ON:
                        case AccessType.Plus:
                            thereAreEmptyKeys = true;
                            break;
                    }

                    if (thereAreEmptyKeys)
                    {
                        if(value == 1)
                        {
                            countOpeningKeyLines++;
                        }
                    }

                    countOpeningKeyLines = CountOpeningElectronicAtKeyGroup(cylinder, group, uid, cylinderSide,
                                 keyGroup, thereAreEmptyKeys, value, countOpeningKeyLines);
                }
            }
            return countOpeningKeyLines;
        }

        /// <summary>
        /// Adds the contribution of a group's electronic keys to the running count. Only functional
        /// keys with both CLIQGroup and CLIQUID above zero are examined.
        /// </summary>
        private int CountOpeningElectronicAtKeyGroup(Cylinder cylinder, int group, int uid, LockchartAccessSide cylinderSide,
            KeyGroup keyGroup, bool thereAreEmptyKeys, int value,
            int countOpeningKeyLines)
        {

            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

            int countElectronicKeys = electronicKeys.Count;

            for (int i = 0; i < countElectronicKeys; i++)
            {
                ElectronicKey electronicKey = electronicKeys[i];
                if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                {
                    continue;
                }
                if (electronicKey.CLIQGroup > 0)
                {
                    if (electronicKey.CLIQUID > 0)
                    {
                        var accessesKeyElectronic = AccessesService.GetAccessesByID(
                            electronicKey.IDSystem,
                            AccessesKeyType.ElectronicKey,
                            electronicKey.ID
                            );

                        AccessType accessTypeElectronicKey = accessesKeyElectronic.GetAccess(cylinder.AccessesIndex, cylinderSide);


                        // A key whose second state is ON or Plus counts under value 1 only when
                        // its group does not grant, since a granting group was already counted
                        // once as a whole. A key whose second state is OFF or Minus counts under
                        // value 2 only inside a granting group. For example, a group at ON holding
                        // a key at OFF adds 1 to the B count and nothing to the A count. Any state
                        // not listed adds nothing.
                        switch (accessTypeElectronicKey)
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
                                if (thereAreEmptyKeys)
                                {
                                    // This continue skips to the next key in the for loop, not
                                    // just out of the switch.
                                    continue;
                                }

                                if (value == 1)
                                {
                                    countOpeningKeyLines++;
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
                                if (thereAreEmptyKeys)
                                {
                                    if (value == 2)
                                    {
                                        countOpeningKeyLines++;
                                    }
                                }

                                break;
                        }
                    }
                }
            }
            return countOpeningKeyLines;
        }


        /// <summary>
        /// Combines two bytes into a little-endian 16-bit value. For example, bytes 0x34 then 0x12
        /// at the given index yield 0x1234, which is 4660. Both the index and the index plus one
        /// must lie within the array.
        /// </summary>
        public ushort GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (ushort)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }

        #endregion
    }
}

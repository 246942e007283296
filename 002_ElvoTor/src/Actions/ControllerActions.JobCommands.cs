/*
 * Turns a dynamic key's pending jobs into CLIQ API remote PD commands and packs them into one
 * hex-text payload. GenerateCLIQAPIJobCommand picks a generator from the job's type and reason.
 * Each generator returns a list of command byte arrays and advances the caller's ref message
 * number once per command, so numbering continues across jobs. JoinByteVector then writes optional
 * leading and trailing commands around those messages as ASCII hex lines. Static ping state, a job
 * comparer, a job filter and OpenAccessRights, which rewrites a key's stored access types in one
 * transaction, support the same controller actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Messages.Lockchart;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Controllers;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Security;
using ElvoTor.Types.Accesses;


namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Addresses whose ping reply came back with Success status; the completion handler adds to
        /// it, so it must be assigned before any ping completes.
        /// </summary>
        private static List<string> respondingHosts;

        /// <summary>
        /// Counts pings still outstanding, so a waiter can block until every ping has reported; it
        /// must be initialised with the number of pings sent, or Signal will throw once the count
        /// reaches zero.
        /// </summary>
        private static CountdownEvent pendingPings;

        /// <summary>
        /// Only a reply with Success status adds the pinged address. The Signal call runs for every
        /// completed ping, successful or not, so the countdown is decremented once per ping.
        /// </summary>
        private static void Ping_Process_OnCompleted(object sender, PingCompletedEventArgs e)
        {
            // UserState carries the address string handed to the asynchronous send, because the
            // reply alone is not used to tell which host answered.
            var pingedAddress = (string) e.UserState;

            // Reply can be null when the ping was cancelled or failed with an error, so such a
            // ping counts as not responding.
            if (e.Reply != null)
            {
                if (e.Reply.Status == IPStatus.Success)
                {
                    respondingHosts.Add(pingedAddress);
                }
            }

            pendingPings.Signal();
        }

        /// <summary>
        /// Wall and mobile remote PD types map to their CLIQ API function codes; any other value
        /// falls through to Unknown rather than throwing.
        /// </summary>
        private CLIQAPIFCode ConvertRemoteDeviceTypeToCLIQAPIFCode(Types.RemotePDs.RemotePDType remotePDType)
        {
            switch (remotePDType)
            {
                case ElvoTor.Types.RemotePDs.RemotePDType.WallPD:
                    return CLIQAPIFCode.WallPD;
                case Types.RemotePDs.RemotePDType.MobilePD:
                    return CLIQAPIFCode.MobilePD;
                default:
                    return CLIQAPIFCode.Unknown;
            }
        }

        /// <summary>
        /// Orders jobs by whether they belong to the four command-generating type/reason pairs:
        /// equal when both or neither do, 1 when only the first does, -1 when only the second does,
        /// so as a comparison, jobs that produce commands sort after those that don't.
        /// </summary>
        private int Compare_ControllerJobsAndAccessJobs(Job remoteControllerJob, Job accessJob)
        {
            bool remoteControllerJobIsAccess = Is_ControllerJobsAware(remoteControllerJob);
            bool accessJobIsAccess = Is_ControllerJobsAware(accessJob);

            if ((remoteControllerJobIsAccess && accessJobIsAccess) || (!remoteControllerJobIsAccess && !accessJobIsAccess))
                return 0;
            if (remoteControllerJobIsAccess && !accessJobIsAccess)
                return 1;

            return -1;
        }

        /// <summary>
        /// True for exactly the four type/reason pairs that GenerateCLIQAPIJobCommand turns into
        /// commands; a matching type with any other reason, such as Authorizations with a different
        /// reason, is false.
        /// </summary>
        private bool Is_ControllerJobsAware(Job remoteControllerJob)
        {
            if (remoteControllerJob.Type == JobType.Authorizations)
            {
                if (remoteControllerJob.Reason == JobReason.SetCylinderPermissions)
                {
                    return true;
                }
            }

            if (remoteControllerJob.Type == JobType.Validity)
            {
                if (remoteControllerJob.Reason == JobReason.UpdateValidity)
                {
                    return true;
                }
            }

            if (remoteControllerJob.Type == JobType.Schedule)
            {
                if (remoteControllerJob.Reason == JobReason.UpdateSchedule)
                {
                    return true;
                }
            }

            if (remoteControllerJob.Type == JobType.AuditTrail)
            {
                if (remoteControllerJob.Reason == JobReason.ReadAuditTrail)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at the first job that produces commands; an empty list gives false.
        /// </summary>
        private bool Is_ControllerJobsAwareInJobList(List<Job> remoteControllerJobs)
        {
            var remoteControllerJobCount = remoteControllerJobs.Count;

            for (var i = 0; i < remoteControllerJobCount; i++)
            {
                if (Is_ControllerJobsAware(remoteControllerJobs[i]))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the key's pending access jobs and, for every cylinder in its system, replaces the
        /// Plus or Minus first half of each side's access type with ON or OFF, keeping the second
        /// half. Any exception is swallowed and reported as false, and then no change message is
        /// sent.
        /// </summary>
        private bool OpenAccessRights(ElectronicKey dynamicKey)
        {
            try
            {
                IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                // Deleting the jobs and updating the accesses share one scope, so a failure
                // partway leaves neither change in the database.
                using (var ts = DatabaseManager.GenerateTransactionScope())
                {
                    dynamicKeyJobsService.DeleteAccessesJobsByDynamicKey(dynamicKey.IDSystem, dynamicKey.ID);

                    ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                    IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                    // The accesses are loaded once and modified in memory for all cylinders, then
                    // saved per cylinder.
                    var cylinderAccesses = accessesService.GetAccessesByID(dynamicKey.IDSystem, AccessesKeyType.ElectronicKey, dynamicKey.ID);
                    var cylinders = cylindersService.GetCylindersBySystem(dynamicKey.IDSystem);

                    int cylindersSize = cylinders.Count;
                    for (var i = 0; i < cylindersSize; i++)
                    {
                        Cylinder cylinder = cylinders[i];
                        AccessTypes accessTypes = cylinderAccesses.GetAccess(cylinder.AccessesIndex);

                        // j is 1 for side A and 2 for side B, so both sides of the cylinder go
                        // through the same mapping.
                        for (var j = 1; j <= 2; j++)
                        {
                            AccessType currentAccessType = accessTypes.A;

                            if (j == 2)
                            {
                                currentAccessType = accessTypes.B;
                            }

                            // Only the eight Plus/Minus-led values are changed; for example
                            // Minus_Plus becomes OFF_Plus, while values already led by ON or OFF
                            // are written back unchanged.
                            switch (currentAccessType)
                            {
                                case AccessType.Plus_ON:
                                    currentAccessType = AccessType.ON_ON;
                                    break;
                                case AccessType.Plus_OFF:
                                    currentAccessType = AccessType.ON_OFF;
                                    break;
                                case AccessType.Plus_Plus:
                                    currentAccessType = AccessType.ON_Plus;
                                    break;
                                case AccessType.Plus_Minus:
                                    currentAccessType = AccessType.ON_Minus;
                                    break;
                                case AccessType.Minus_ON:
                                    currentAccessType = AccessType.OFF_ON;
                                    break;
                                case AccessType.Minus_OFF:
                                    currentAccessType = AccessType.OFF_OFF;
                                    break;
                                case AccessType.Minus_Plus:
                                    currentAccessType = AccessType.OFF_Plus;
                                    break;
                                case AccessType.Minus_Minus:
                                    currentAccessType = AccessType.OFF_Minus;
                                    break;
                            }

                            if (j == 1)
                            {
                                accessTypes.A = currentAccessType;
                            }
                            else
                            {
                                accessTypes.B = currentAccessType;
                            }

                            // The modified pair is written back into the loaded accesses, since
                            // changing accessTypes alone does not update cylinderAccesses.
                            cylinderAccesses.SetAccess(cylinder.AccessesIndex, accessTypes);
                        }

                        // Saves the whole accesses object after each cylinder, so the stored
                        // record includes every cylinder processed so far.
                        accessesService.UpdateAccesses(cylinderAccesses);
                    }

                    // The scope can be null; without Complete, disposing a real scope rolls back
                    // the deletion and all updates.
                    ts?.Complete();
                }

                // Sent only after the scope is disposed, so listeners see the state after the
                // commit.
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null for any type/reason pair that Is_ControllerJobsAware rejects. messageNumber
        /// goes in as the number for the first command and comes out one past the last: with 5 in
        /// and an access rights job covering three cylinder sides, the commands are numbered 5 to 8
        /// and 9 comes back.
        /// </summary>
        private List<byte[]> GenerateCLIQAPIJobCommand(Job dynamicKeyJob, DateTime deliveryTime, ProtectedBytes electronicKeySecret, ref int messageNumber)
        {
            switch (dynamicKeyJob.Type)
            {
                case JobType.Authorizations:
                    if (dynamicKeyJob.Reason == JobReason.SetCylinderPermissions)
                    {
                        return GenerateCLIQAPIAccessRightsCommand(dynamicKeyJob, deliveryTime, electronicKeySecret, ref messageNumber);
                    }
                    break;
                case JobType.Validity:
                    if (dynamicKeyJob.Reason == JobReason.UpdateValidity)
                    {
                        return GenerateCLIQAPIValidityCommand(dynamicKeyJob, deliveryTime, electronicKeySecret, ref messageNumber);
                    }
                    break;
                case JobType.Schedule:
                    if (dynamicKeyJob.Reason == JobReason.UpdateSchedule)
                    {
                        return GenerateCLIQAPIScheduleCommand(dynamicKeyJob, deliveryTime, electronicKeySecret, ref messageNumber);
                    }
                    break;
                case JobType.AuditTrail:
                    if (dynamicKeyJob.Reason == JobReason.ReadAuditTrail)
                    {
                        return GenerateCLIQAPIAuditTrailsCommand(dynamicKeyJob, deliveryTime, electronicKeySecret, ref messageNumber);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the key's LOAL from scratch: a delete command first, then one add command per
        /// cylinder side returned by the lockchart actions.
        /// </summary>
        private List<byte[]> GenerateCLIQAPIAccessRightsCommand(Job dynamicKeyJob, DateTime deliveryTime, ProtectedBytes electronicKeySecret, ref int messageNumber)
        {
            ICLIQAPI cliqAPIProxy = ServiceLocator.Current.GetService<ICLIQAPI>();

            List<byte[]> result = new List<byte[]>();

            // The delete takes the current message number so that it is applied before the add
            // commands that follow it.
            byte[] deleteLOALCommand = CLIQAPIRemotePDCommandGenerator.GenerateDeleteLOALCommand(deliveryTime, electronicKeySecret, messageNumber);

            result.Add(deleteLOALCommand);

            messageNumber = messageNumber + 1;

            ILockchartActions lockchartActions = ServiceLocator.Current.GetService<ILockchartActions>();

            List<LOALListItem> cylinderGridViewModelList1 = new List<LOALListItem>();
            List<LOALListItem> cylinderGridViewModelList2 = new List<LOALListItem>();

            var cylindersInLOAL = lockchartActions.GenerateDynamicKeyLOALList(dynamicKeyJob.ElectronicKey, ref cylinderGridViewModelList1, ref cylinderGridViewModelList2);

            int cylindersInLOALSize = cylindersInLOAL.Count;

            for (var i = 0; i < cylindersInLOALSize; i++)
            {
                // Group, user ID and group secret all follow the side of the LOAL entry: side B
                // uses the B fields and any other side uses the A fields.
                var cliqGroupID = cylindersInLOAL[i].Cylinder.CLIQGroupA;

                if (cylindersInLOAL[i].CylinderSide == LockchartAccessSide.B)
                {
                    cliqGroupID = cylindersInLOAL[i].Cylinder.CLIQGroupB;
                }

                var cliqUserID = cylindersInLOAL[i].Cylinder.CLIQUIDA;

                if (cylindersInLOAL[i].CylinderSide == LockchartAccessSide.B)
                {
                    cliqUserID = cylindersInLOAL[i].Cylinder.CLIQUIDB;
                }

                ProtectedBytes cliqSystemSecret = null;

                if (cylindersInLOAL[i].CylinderSide == LockchartAccessSide.B)
                {
                    // The group secret is looked up for the current program system with the
                    // NormalLock code, not the key's own system.
                    cliqSystemSecret = cliqAPIProxy.Groups.GetGroupSID(ProgramContext.Current.System.CurrentSystem.ID, CLIQAPIFCode.NormalLock, cylindersInLOAL[i].Cylinder.CLIQGroupB);
                }
                else
                {
                    cliqSystemSecret = cliqAPIProxy.Groups.GetGroupSID(ProgramContext.Current.System.CurrentSystem.ID, CLIQAPIFCode.NormalLock, cylindersInLOAL[i].Cylinder.CLIQGroupA);
                }

                byte[] addToLOALCommand = CLIQAPIRemotePDCommandGenerator.GenerateAddCylToLOALCommand(deliveryTime, electronicKeySecret, messageNumber, cliqGroupID, cliqUserID, cliqSystemSecret);

                result.Add(addToLOALCommand);

                messageNumber = messageNumber + 1;
            }

            return result;
        }

        /// <summary>
        /// Always yields a single command built from the key's validity mode and its from/to
        /// bounds.
        /// </summary>
        private List<byte[]> GenerateCLIQAPIValidityCommand(Job dynamicKeyJob, DateTime deliveryTime, ProtectedBytes electronicKeySecret, ref int messageNumber)
        {
            List<byte[]> result = new List<byte[]>();

            var dynamicKey = dynamicKeyJob.ElectronicKey;

            byte[] setKeyValidityCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyValidityCommand(deliveryTime, electronicKeySecret, messageNumber, dynamicKey.ValidityMode, dynamicKey.ValidityFrom, dynamicKey.ValidityTo);

            result.Add(setKeyValidityCommand);

            messageNumber = messageNumber + 1;

            return result;
        }

        /// <summary>
        /// Sends the schedule either as a set of advanced slots or as one standard schedule
        /// command. A standard schedule becomes advanced slots when the key's ASIC and firmware
        /// versions support the advanced format.
        /// </summary>
        private List<byte[]> GenerateCLIQAPIScheduleCommand(Job dynamicKeyJob, DateTime deliveryTime, ProtectedBytes electronicKeySecret, ref int messageNumber)
        {
            List<byte[]> result = new List<byte[]>();

            var dynamicKey = dynamicKeyJob.ElectronicKey;

            var dynamicKeyScheduleMode = dynamicKeyJob.ElectronicKey.ScheduleMode;

            KeyAdvancedSchedule advancedSchedule = null;

            KeyStandardSchedule standardSchedule = null;

            if (dynamicKeyScheduleMode == KeyScheduleMode.Standard)
            {
                var cliqFirmwareUtils = new CLIQFirmwareUtils();
                // Despite its name, the flag is true when the firmware supports advanced
                // schedules, which is the case that converts the standard schedule.
                bool isKeyEnableStandardSchedule = cliqFirmwareUtils.SupportsAdvancedSchedule(dynamicKey.ASICVersion, dynamicKey.FirmwareVersion);

                var originalKeyStandardSchedule = (KeyStandardSchedule)dynamicKey.ScheduleData;

                if (isKeyEnableStandardSchedule == true)
                {
                    /* --------------------------------------------------- */
                    /* O schedule standard sera simulado como advanced. */
                    /* --------------------------------------------------- */

                    KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();
                    advancedSchedule = keyScheduleUtils.SimulateKeyStandardScheduleForKeyAdvancedSchedule(originalKeyStandardSchedule);
                }
                else
                {
                    standardSchedule = (KeyStandardSchedule)dynamicKey.ScheduleData;
                }
            }
            else
            {
                // Any mode other than Standard casts ScheduleData to an advanced schedule, so data
                // of another type throws InvalidCastException here.
                advancedSchedule = (KeyAdvancedSchedule)dynamicKey.ScheduleData;
            }

            // Each slot's index sent to the key is 1-based.
            if (advancedSchedule != null)
            {
                int keyAdvancedScheduleSlotsCount = advancedSchedule.Slots.Count;
                int deliveryCount = 0;

                /* Envia os slots normais */
                for (var i = 0; i < keyAdvancedScheduleSlotsCount; i++)
                {
                    deliveryCount = deliveryCount + 1;

                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot = advancedSchedule.Slots[i];

                    // Convert.ToByte throws OverflowException if the slot index passes 255.
                    byte[] setKeyAdvancedScheduleSlotCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyAdvancedScheduleSlotCommand(deliveryTime, electronicKeySecret, messageNumber, keyAdvancedScheduleSlot, Convert.ToByte(i + 1));

                    result.Add(setKeyAdvancedScheduleSlotCommand);

                    messageNumber = messageNumber + 1;
                }

                /* Envia os Null */
                var keyScheduleUtils2 = new KeyScheduleUtils();

                // Slots past the schedule's own count, up to the key's ScheduleMaxSize, are
                // overwritten with null slots so no old entry stays on the key. With 3 slots and a
                // maximum of 8, slots 1 to 3 get data, 4 to 8 get null, and messageNumber advances
                // by 8.
                var setKeyAdvancedScheduleSlotCommandSize = dynamicKey.ScheduleMaxSize;

                // If the schedule has as many slots as ScheduleMaxSize or more, this loop sends
                // nothing.
                for (var j = keyAdvancedScheduleSlotsCount; j < setKeyAdvancedScheduleSlotCommandSize; j++)
                {
                    deliveryCount = deliveryCount + 1;

                    KeyAdvancedScheduleSlot nullKeyAdvancedScheduleSlot = keyScheduleUtils2.CreateNullKeyAdvancedScheduleSlot();

                    byte[] setKeyAdvancedScheduleSlotCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyAdvancedScheduleSlotCommand(deliveryTime, electronicKeySecret, messageNumber, nullKeyAdvancedScheduleSlot, Convert.ToByte(j + 1));

                    result.Add(setKeyAdvancedScheduleSlotCommand);

                    messageNumber = messageNumber + 1;
                }
            }
            else
            {
                // Reached only when no advanced schedule was built, using the standard schedule
                // taken unchanged from the key.
                byte[] setKeyStandardScheduleCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyStandardScheduleCommand(deliveryTime, electronicKeySecret, messageNumber, standardSchedule);

                result.Add(setKeyStandardScheduleCommand);

                messageNumber = messageNumber + 1;
            }

            return result;
        }

        private List<byte[]> GenerateCLIQAPIAuditTrailsCommand(Job dynamicKeyJob, DateTime deliveryTime, ProtectedBytes electronicKeySecret, ref int messageNumber)
        {
            /* ------------------------------------------------------------- */
            /* Utilizar o extra data do job para informar a */
            /* quantidade de registros de acess trail */
            /* ------------------------------------------------------------- */

            List<byte[]> result = new List<byte[]>();

            var dynamicKey = dynamicKeyJob.ElectronicKey;

            JobExtraDataAuditTrailFilter jobExtraDataAuditTrailFilter = new JobExtraDataAuditTrailFilter();
            // The job's extra data sets how many of the newest audit trail events the key is asked
            // to return.
            jobExtraDataAuditTrailFilter.Deserialize(dynamicKeyJob.ExtraData);

            byte[] readAuditTrailCommand = CLIQAPIRemotePDCommandGenerator.GenerateReadAuditTrailCommand(deliveryTime, electronicKeySecret, messageNumber, jobExtraDataAuditTrailFilter.NumberOfLastEvents);

            result.Add(readAuditTrailCommand);

            messageNumber = messageNumber + 1;

            return result;
        }

        /// <summary>
        /// Builds ASCII text, not raw bytes: each present command becomes its hex string followed
        /// by the characters "0d0a", the hex spelling of a CR LF pair. Null leading or trailing
        /// commands are left out and a null message list counts as empty, so with all three null
        /// the result is an empty array.
        /// </summary>
        private byte[] JoinByteVector(byte[] initialCommand, List<byte[]> messages, byte[] finalizingCommand)
        {
            HexadecimalUtils hexadecimalUtils = new HexadecimalUtils();

            StringBuilder stringBuilder = new StringBuilder();

            if (initialCommand != null)
            {
                var initialCommandString = hexadecimalUtils.ByteArrayToHexadecimal(initialCommand);

                stringBuilder.Append(initialCommandString);
                stringBuilder.Append("0d0a");
            }

            var messagesSize = 0;

            if (messages != null)
            {
                messagesSize = messages.Count;
            }

            if (messagesSize > 0)
            {
                for (var i = 0; i < messagesSize; i++)
                {
                    var messageString = hexadecimalUtils.ByteArrayToHexadecimal(messages[i]);

                    stringBuilder.Append(messageString);
                    stringBuilder.Append("0d0a");
                }
            }

            if (finalizingCommand != null)
            {
                var finalizingCommandString = hexadecimalUtils.ByteArrayToHexadecimal(finalizingCommand);

                stringBuilder.Append(finalizingCommandString);
                stringBuilder.Append("0d0a");
            }

            var toString = stringBuilder.ToString();

            // Hex digits and the separator are plain ASCII, so every character becomes exactly one
            // byte.
            byte[] arr = System.Text.Encoding.ASCII.GetBytes(toString);

            return arr;
        }
    }
}

/*
 * Queues tasks on a C-key through a PD port and reads or deletes those tasks later. Each write
 * method follows the same two-step exchange. First getNewTaskMark asks the port for a fresh task
 * mark. Then a command object is built with that mark and the settings' SessionKeyA2, and sent.
 * Results come back as values rather than exceptions: an out-of-memory acknowledgement becomes
 * LOTFull, any other failure becomes Error with mark 0, and success returns OK with the mark the
 * port gave. The settings and group services are looked up lazily and cached in fields shared by
 * every method.
 */
namespace ElvoTor.CLIQApi.Parts
{
    using System;
    using ElvoTor.CLIQApi.Parts.Base;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.CLIQApi.Interfaces;
    using ElvoTor.CLIQApi.Exceptions.ACK;
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;
    using ElvoTor.Utils.Security;
    using ElvoTor.CLIQApi.Utils;

    /// <summary>
    /// Implements ICLIQAPICKeyTasks on top of CLIQAPIBase. It holds no per-call state; the only
    /// instance state is the two cached service references below.
    /// </summary>
    public class CLIQAPICKeyTasks : CLIQAPIBase, ICLIQAPICKeyTasks
    {
        /// <summary>
        /// Cached settings service, filled on first use by the property below. Every command built
        /// here reads SessionKeyA2 from it, and the read methods also read EncryptionMethod from
        /// it.
        /// </summary>
        private ICLIQAPISettings cliqAPISettings;
        /// <summary>
        /// Cached groups service, used only by the add-to-LOAK methods to look up a group SID.
        /// </summary>
        private ICLIQAPIGroups cliqAPIGroups;

        /// <summary>
        /// Resolves the settings service from ServiceLocator on first access and keeps it. If the
        /// locator returns null, the field stays null, so the next access asks the locator again
        /// instead of caching the null.
        /// </summary>
        ICLIQAPISettings cliqAPISettings_ICLIQAPISettings { get { if (cliqAPISettings == null) { cliqAPISettings = ServiceLocator.Current.GetService<ICLIQAPISettings>(); } return cliqAPISettings; } }
        /// <summary>
        /// Same lazy lookup for the groups service. The locator is not called until an add-to-LOAK
        /// method first needs a SID.
        /// </summary>
        ICLIQAPIGroups cliqAPIGroups_ICLIQAPIGroups { get { if (cliqAPIGroups == null) { cliqAPIGroups = ServiceLocator.Current.GetService<ICLIQAPIGroups>(); } return cliqAPIGroups; } }

        /// <summary>
        /// Queues a task that adds one electronic key to the cylinder's LOAK list. The key's group
        /// SID is sent in full form. For example, if the port hands out mark 7 and the send
        /// succeeds, the result is (OK, 7). If the mark request reports out-of-memory, the result
        /// is (LOTFull, 0) and no command is sent.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode electronicKeyFCode
            , int electronicKeyGroup
            , int electronicKeyUID)
        {
            try
            {
                // Must come before building the command, because the mark is baked into the
                // command. A failed mark request does not throw; it is reported through the
                // sentinels -1 and -2 checked next.
                short newTaskMark = getNewTaskMark(pdPort);

                // -1 means the C-key answered out-of-memory while giving a mark, and -2 means any
                // other failure. Only these two values are treated as failures; every other short,
                // negative or not, is used as a real mark.
                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // Only the key's fCode and group, plus idSystem, pick the SID; the key's UID plays
                // no part in the lookup.
                var sid = this.cliqAPIGroups_ICLIQAPIGroups.GetGroupSID(idSystem, electronicKeyFCode, electronicKeyGroup);

                var cliqAPICommand = new CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , electronicKeyFCode
                    , electronicKeyGroup
                    , electronicKeyUID
                    , sid
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                // The second round trip to the port. If it throws, the mark already taken is not
                // returned to the caller, because both catch blocks report mark 0.
                cliqAPICommand.Send(pdPort);

                // The mark in the result is the handle callers can later pass to ReadCKeyTask,
                // ReadCKeyTaskDataBlock or DeleteCKeyTask.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                // An out-of-memory acknowledgement from Send is reported as LOTFull, the same
                // result the -1 sentinel gives. This way a full task list looks the same whether
                // it shows up at mark time or at send time.
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                // Any other exception, including one from the SID lookup or the service locator,
                // is logged and reported as Error with mark 0.
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Same flow as WriteCKeyTaskAddKeyToLOAK, except the SID is turned into its short form
        /// before it goes into the command.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK_ShortSID(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode electronicKeyFCode
            , int electronicKeyGroup
            , int electronicKeyUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var sid = this.cliqAPIGroups_ICLIQAPIGroups.GetGroupSID(idSystem, electronicKeyFCode, electronicKeyGroup);

                // A new CLIQAPIUtils is created for each call only to convert the full SID. The
                // command constructor is the same one used for the full SID, so only the SID value
                // differs.
                var shortSID = (new CLIQAPIUtils()).MakeSIDShortSID(sid);

                var cliqAPICommand = new CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , electronicKeyFCode
                    , electronicKeyGroup
                    , electronicKeyUID
                    , shortSID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);


                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Adds a whole key group, rather than one key, to the cylinder's LOAK list. The group's
        /// fCode and group number drive both the SID lookup and the command.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode keyGroupFCode
            , int keyGroupGroup)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var sid = this.cliqAPIGroups_ICLIQAPIGroups.GetGroupSID(idSystem, keyGroupFCode, keyGroupGroup);

                // The key UID is passed as 0 because the command targets a group, not a single
                // key.
                var cliqAPICommand = new CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , keyGroupFCode
                    , keyGroupGroup
                    , 0
                    , sid
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Group variant of the short-SID path: the SID is looked up by group, shortened, and the
        /// UID is 0.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK_ShortSID(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode keyGroupFCode
            , int keyGroupGroup)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var sid = this.cliqAPIGroups_ICLIQAPIGroups.GetGroupSID(idSystem, keyGroupFCode, keyGroupGroup);

                // The conversion happens after the SID lookup and before the command is built. If
                // it throws, the generic catch turns that into Error.
                var shortSID = (new CLIQAPIUtils()).MakeSIDShortSID(sid);
                
                var cliqAPICommand = new CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , keyGroupFCode
                    , keyGroupGroup
                    , 0
                    , shortSID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues removal of one key from the cylinder's LOAK list. Unlike the add methods, it
        /// needs no SID, so the groups service is not touched here.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOAK(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode electronicKeyFCode
            , int electronicKeyGroup
            , int electronicKeyUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // The delete command carries only identifiers, the task mark and the session key.
                // Its argument order matches the add command without the SID.
                var cliqAPICommand = new CLIQAPIWriteTaskDeleteKeyFromLOAKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , electronicKeyFCode
                    , electronicKeyGroup
                    , electronicKeyUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);


                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Removes a key group from LOAK, using the same delete command as the single-key case.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyGroupFromLOAK(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode keyGroupFCode
            , int keyGroupGroup)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // UID 0 marks the entry as a group, mirroring WriteCKeyTaskAddKeyGroupToLOAK.
                var cliqAPICommand = new CLIQAPIWriteTaskDeleteKeyFromLOAKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , keyGroupFCode
                    , keyGroupGroup
                    , 0
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues adding one key to the cylinder's LOUK list. No SID is involved, unlike the LOAK
        /// add.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOUK(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode electronicKeyFCode
            , int electronicKeyGroup
            , int electronicKeyUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // The LOUK command takes the same identifiers as the LOAK delete command:
                // cylinder, key, mark and session key.
                var cliqAPICommand = new CLIQAPIWriteTaskAddKeyToLOUKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , electronicKeyFCode
                    , electronicKeyGroup
                    , electronicKeyUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues removal of one key from the LOUK list, with the same mark handling as the other
        /// writers.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOUK(CLIQAPIPDPort pdPort
            , int idSystem
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIFCode electronicKeyFCode
            , int electronicKeyGroup
            , int electronicKeyUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var cliqAPICommand = new CLIQAPIWriteTaskDeleteKeyFromLOUKCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , electronicKeyFCode
                    , electronicKeyGroup
                    , electronicKeyUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException)
            {
                // In this method both catch blocks return without logging, so failures here leave
                // no trace in LogManager. The mapping is the same as elsewhere: out-of-memory
                // becomes LOTFull and anything else becomes Error.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception)
            {
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Deletes a previously queued task, identified by its mark. It does not ask for a new
        /// mark. Any exception, of any kind, becomes Error without logging, and success is assumed
        /// once Send returns.
        /// </summary>
        public CLIQAPIDeleteTaskFromCKeyResult DeleteCKeyTask(CLIQAPIPDPort pdPort, short taskMark)
        {
            try
            {
                // The session key is always passed here, whatever EncryptionMethod is set to. The
                // read methods below choose the key by EncryptionMethod instead.
                var cliqAPICommand = new CLIQAPIDeleteTaskFromCKeyCommand(taskMark, this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return CLIQAPIDeleteTaskFromCKeyResult.OK;
            }
            catch
            {
                return CLIQAPIDeleteTaskFromCKeyResult.Error;
            }
        }

        /// <summary>
        /// Reads back the task stored under taskMark. The key passed to the command depends on the
        /// encryption method: SessionKeyA2 for AES and null for None.
        /// </summary>
        public CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTask(CLIQAPIPDPort pdPort, short taskMark)
        {
            try
            {
                CLIQAPIReadTaskFromCKeyCommand cliqAPIReadTaskFromCKeyCommand = null;

                // The two checks are separate ifs, not else-if. Because the method can equal only
                // one value, at most one branch assigns the command.
                if (this.cliqAPISettings_ICLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    cliqAPIReadTaskFromCKeyCommand = new CLIQAPIReadTaskFromCKeyCommand(taskMark, this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                }
                // With no encryption the command receives a null key.
                if (this.cliqAPISettings_ICLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.None)
                {
                    cliqAPIReadTaskFromCKeyCommand = new CLIQAPIReadTaskFromCKeyCommand(taskMark, null);
                }

                // If EncryptionMethod matches neither AES nor None, the variable is still null.
                // This call then throws, and the catch below turns that into an Error result.
                return cliqAPIReadTaskFromCKeyCommand.Send(pdPort);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                // The failure result carries Error, false and null. Callers should check the
                // result code before using the returned data.
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null);
            }
        }

        /// <summary>
        /// Reads one data block of a stored task. It picks the key by encryption method exactly as
        /// ReadCKeyTask does, and fails the same way into an Error result.
        /// </summary>
        public CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTaskDataBlock(CLIQAPIPDPort pdPort, short taskMark, short dataBlock)
        {
            try
            {
                CLIQAPIReadTaskDataBlockFromCKeyCommand cliqAPIReadTaskDataBlockFromCKeyCommand = null;

                // The dataBlock index is passed through unchanged. Any range check on it is left
                // to the command and the port.
                if (this.cliqAPISettings_ICLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    cliqAPIReadTaskDataBlockFromCKeyCommand = new CLIQAPIReadTaskDataBlockFromCKeyCommand(taskMark, dataBlock, this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                }
                if (this.cliqAPISettings_ICLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.None)
                {
                    cliqAPIReadTaskDataBlockFromCKeyCommand = new CLIQAPIReadTaskDataBlockFromCKeyCommand(taskMark, dataBlock, null);
                }

                // The command's own result object is returned as is, so any non-exception outcome
                // the command reports reaches the caller unchanged.
                return cliqAPIReadTaskDataBlockFromCKeyCommand.Send(pdPort);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null);
            }
        }

        /// <summary>
        /// Queues a task that writes list sizes to a cylinder. The cylinder's ASIC version is sent
        /// along, and idSystem is not needed.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCylinderListSizes(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , CLIQAPIWriteCylinderListSizes cylinderListSizes
            , int cylinderAsicVersion)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // The ASIC version is the last argument here, after the session key. This order
                // differs from the other commands.
                var cliqAPICommand = new CLIQAPIWriteTaskWriteCylinderListSizesCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , cylinderListSizes
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2
                    , cylinderAsicVersion);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a task asking the cylinder for its list sizes. The answer is not returned here;
        /// what this method returns is only the mark and the send status.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderListSizes(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var cliqAPICommand = new CLIQAPIWriteTaskReadCylinderListSizesCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a task to read the cylinder's audit trail. numberAudits is passed through as
        /// given, with no check in this method.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderAuditTrail(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , int numberAudits)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // numberAudits sits between the cylinder identifiers and the mark; the rest
                // matches the other cylinder tasks.
                var cliqAPICommand = new CLIQAPIWriteTaskReadCylinderAuditTrailCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , numberAudits
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues writing the C-options bytes to a cylinder. From here on, the writers have only a
        /// generic catch. An out-of-memory acknowledgement during Send is therefore reported as
        /// Error, while the same condition at mark time still gives LOTFull.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCOptions(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , byte[] cOptions)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // cOptions is handed to the command as the same array reference, so changing the
                // array afterwards can affect what the command holds.
                var cliqAPICommand = new CLIQAPIWriteTaskWriteCOptionsCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , cOptions
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a read of the cylinder's C-options. As with the other read-style tasks, the data
        /// arrives later through ReadCKeyTask, not in this result.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCOptions(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var cliqAPICommand = new CLIQAPIWriteTaskReadCOptionsCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a request for the cylinder's firmware version, with the same mark and error
        /// mapping as the other generic-catch writers.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadFirmwareVersion(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var cliqAPICommand = new CLIQAPIWriteTaskReadFirmwareVersionCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Sends a firmware version (major, minor, build) and an image type to the cylinder through
        /// the check-verify-image command.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskSendFirmwareVersionAndImageType(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID
            , int majorVersion
            , int minorVersion
            , int buildVersion
            , int imageType)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // In this command the mark comes before the version fields. The version and image
                // type values are passed through unchanged.
                var cliqAPICommand = new CLIQAPIWriteTaskCheckVerifyImageCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , majorVersion
                    , minorVersion
                    , buildVersion
                    , imageType
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a download-page task with 0 as the fifth argument.
        /// WriteCKeyTaskDownloadPageActivateApp sends the same command with 1 there.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDownloadPage(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // The literal 0 is the only difference from the activate-app variant. Changing it
                // changes which of the two behaviors the cylinder receives.
                var cliqAPICommand = new CLIQAPIWriteTaskDownloadPageCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , 0
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a firmware verification task for the cylinder. It needs only the cylinder
        /// identifiers, the mark and the session key.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskVerifyFirmware(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var cliqAPICommand = new CLIQAPIWriteTaskVerifyFirmwareCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Queues a set-line-mode task for the cylinder, using the same mark handling and generic
        /// error mapping as the other cylinder tasks.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskSetLineMode(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                var cliqAPICommand = new CLIQAPIWriteTaskSetLineModeCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Same download-page command as WriteCKeyTaskDownloadPage, but with 1 in the fifth
        /// argument.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDownloadPageActivateApp(CLIQAPIPDPort pdPort
            , CLIQAPIFCode cylinderFCode
            , int cylinderGroup
            , int cylinderUID)
        {
            try
            {
                short newTaskMark = getNewTaskMark(pdPort);

                if (newTaskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }
                else if (newTaskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // The 1 here, in place of the 0 in WriteCKeyTaskDownloadPage, is what sets this
                // method apart.
                var cliqAPICommand = new CLIQAPIWriteTaskDownloadPageCommand(cylinderFCode
                    , cylinderGroup
                    , cylinderUID
                    , newTaskMark
                    , 1
                    , this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);

                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, newTaskMark);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Clears the C-key's LOT with one command. It is the only method here that does not fold
        /// failures into a result value.
        /// </summary>
        public void DeleteCKeyLOT(CLIQAPIPDPort pdPort)
        {
            try
            {
                var cliqAPICommand = new CLIQAPIDeleteLOTCommand(this.cliqAPISettings_ICLIQAPISettings.SessionKeyA2);
                cliqAPICommand.Send(pdPort);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                // The exception is logged and then rethrown, so the caller must handle it.
                throw e;
            }
        }

        /// <summary>
        /// Gets a fresh task mark from the port and turns failures into sentinels so the writers
        /// can branch without try/catch. An out-of-memory acknowledgement gives -1 and any other
        /// exception gives -2. No session key is passed to this command.
        /// </summary>
        private short getNewTaskMark(CLIQAPIPDPort pdPort)
        {
            try
            {
                var cliqAPICommand = new CLIQAPIGetNewTaskMarkCommand();
                return cliqAPICommand.Send(pdPort);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException e)
            {
                LogManager.LogException(e);
                // Read by the writers as LOTFull: the C-key has no room for another task.
                return -1;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                // Read by the writers as Error. Because the exception is already logged here, the
                // writers return Error without logging it again.
                return -2;
            }
        }

    }
}

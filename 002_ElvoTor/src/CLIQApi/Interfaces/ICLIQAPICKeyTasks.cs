/*
 * Declares the tasks written to and read from a C-Key through a programming device port. Every
 * write method names the target cylinder by FCode, group and UID and returns a
 * CLIQAPIWriteTaskToCKeyResultInformation. The key-list tasks also take a system ID and either one
 * electronic key, given by FCode, group and UID, or a key group, given by FCode and group with no
 * UID. Tasks are read back by their short task mark, optionally one data block at a time, and
 * DeleteCKeyLOT clears the whole list and returns nothing.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Tasks queued on the task list of a C-Key for the cylinders
    /// </summary>
    public interface ICLIQAPICKeyTasks
    {
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        /// <summary>
        /// Same parameters and result as WriteCKeyTaskAddKeyToLOAK, so callers choose between the
        /// two by name alone.
        /// </summary>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyGroupFromLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOUK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOUK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        /// <summary>
        /// Returns a read-result type distinct from the write methods; ReadCKeyTaskDataBlock adds a
        /// block number for tasks read in parts.
        /// </summary>
        CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTask(CLIQAPIPDPort pdPort, short taskMark);

        CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTaskDataBlock(CLIQAPIPDPort pdPort, short taskMark, short dataBlock);

        /// <summary>
        /// The only task that also takes the cylinder's ASIC version alongside the sizes to write.
        /// </summary>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCylinderListSizes(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIWriteCylinderListSizes cylinderListSizes, int cylinderAsicVersion);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderListSizes(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);

        /// <summary>
        /// Like the other Read tasks, it returns the write-result type because it is written to the
        /// key as a task; numberAudits sets how many entries it asks for.
        /// </summary>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderAuditTrail(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, int numberAudits);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCOptions(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, byte[] cOptions);

        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCOptions(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);

        void DeleteCKeyLOT(CLIQAPIPDPort pdPort);
    }
}

/*
 * Declares the access-list operations on a programming device port: cylinders are added to or
 * deleted from a delta list at an index, the list is flushed with the counts of added and deleted
 * cylinders, and DeltaLOALCRC takes a 16-bit CRC and returns an int.
 */
using System.Collections.Generic;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Access lists (LOAL) of the keys
    /// </summary>
    public interface ICLIQAPIAccesses
    {
        void DeleteCylinderDeltaLOAL(CLIQAPIPDPort pdPort, int index, List<int> cylinderGroups, List<int> cylinderUIDs);

        void AddCylinderToDeltaLOAL(CLIQAPIPDPort pdPort, int idSystem, int index, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs);

        void AddCylinderToDeltaLOAL_ShortSID(CLIQAPIPDPort pdPort, int idSystem, int index, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs);

        void FlushDeltaLOAL(CLIQAPIPDPort pdPort, int addedCylinders, int deletedCylinders);

        int DeltaLOALCRC(CLIQAPIPDPort pdPort, ushort crc);
    }
}

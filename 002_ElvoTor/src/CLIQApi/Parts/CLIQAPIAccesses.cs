using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands.Accesses;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// CLIQAPIAccesses class, implementation of all access management related Local API commands
    /// </summary>
    public class CLIQAPIAccesses : CLIQAPIBase, ICLIQAPIAccesses
    {
        private ICLIQAPISettings _settings;

        private ICLIQAPISettings Settings
        {
            get
            {
                // Resolved lazily on first use and cached for the object's lifetime, so the
                // service must be registered with the locator before any command method runs; a
                // null result is not cached and is looked up again on the next access.
                if (this._settings == null)
                {
                    this._settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                }

                return this._settings;
            }
        }

        private ICLIQAPIGroups _groups;

        private ICLIQAPIGroups Groups
        {
            get
            {
                // Same lazy lookup as the settings; it only happens in the methods that need a
                // group SID, so clearing the list, deleting delta entries, flushing and reading
                // the checksum never resolve this service.
                if (this._groups == null)
                {
                    this._groups = ServiceLocator.Current.GetService<ICLIQAPIGroups>();
                }

                return this._groups;
            }
        }

        #region Constructors and Destructors
        /// <summary>
        /// Constructor
        /// </summary>
        public CLIQAPIAccesses()
        {
        }
        #endregion Constructors and Destructors

        /// <summary>
        /// Delete the Full LOAL
        /// </summary>
        /// <param name="pdPort">Port to be used, with communication established</param>
        public void DeleteFullLOAL(CLIQAPIPDPort pdPort)
        {
            // Every command in this class is built with the current session key A3 read at call
            // time, so a session key change takes effect on the next command without recreating
            // this object.
            CLIQAPIDeleteFullLOALCommand cmd = new CLIQAPIDeleteFullLOALCommand(Settings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Adds a cylinder to the Full LOAL
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="idSystem">The ID of the system</param>
        /// <param name="cylinderFCode">The cylinder's FCode</param>
        /// <param name="cylinderGroup">The cylinder's group</param>
        /// <param name="cylinderUID">The unique cylinder's ID</param>
        public void AddCylinderToLOAL(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            try
            {
                LogManager.LogTechnical($"Adding cylinder to LOAL CylinderGroup[{cylinderGroup}], CylinderUID[{cylinderUID}]");

                // The group SID is resolved from the system, FCode and group before the command is
                // built, so a failed lookup throws here and no command is sent to the device.
                ProtectedBytes sid = Groups.GetGroupSID(idSystem, cylinderFCode, cylinderGroup);
                CLIQAPIAddCylinderToLOALCommand cmd = new CLIQAPIAddCylinderToLOALCommand(cylinderGroup, cylinderUID, sid, Settings.SessionKeyA3);
                cmd.Send(pdPort);
            }
            catch (System.Exception e)
            {
                LogManager.LogTechnical($"Failed Adding cylinder to LOAL CylinderGroup[{cylinderGroup}], CylinderUID[{cylinderUID}]");
                LogManager.LogException(e);
                // Rethrowing the caught variable resets its stack trace, so the logged exception
                // from the line above is the record that still shows where the failure began;
                // callers always see the exception after it has been logged.
                throw e;
            }
        }

        /// <summary>
        /// Adds a cylinder to the Full LOAL using a short SID
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="idSystem">The ID of the system</param>
        /// <param name="cylinderFCode">The cylinder's FCode</param>
        /// <param name="cylinderGroup">The cylinder's group</param>
        /// <param name="cylinderUID">The unique cylinder's ID</param>
        public void AddCylinderToLOAL_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            try
            {
                // Unlike the full-SID variant, this log entry has no group or UID, and a failure
                // is logged only as the exception.
                LogManager.LogTechnical("AddCylinderToLOAL_ShortSID");

                ProtectedBytes sid = Groups.GetGroupSID(idSystem, cylinderFCode, cylinderGroup);

                // The short SID is derived from the same full group SID as the full-SID variant,
                // so both variants depend on the group lookup succeeding first; only the
                // identifier passed to the command differs.
                ProtectedBytes shortSID = new CLIQAPIUtils().MakeSIDShortSID(sid);

                CLIQAPIAddCylinderToLOALCommand cmd = new CLIQAPIAddCylinderToLOALCommand(cylinderGroup, cylinderUID, shortSID, Settings.SessionKeyA3);
                cmd.Send(pdPort);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Deletes cylinders from Delta LOAL
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="index">Number of Delta LOAL list</param>
        /// <param name="cylinderGroups">The cylinders' groups</param>
        /// <param name="cylinderUIDs">The unique cylinders' IDs</param>
        public void DeleteCylinderDeltaLOAL(CLIQAPIPDPort pdPort, int index, List<int> cylinderGroups, List<int> cylinderUIDs)
        {
            // The group and UID lists are passed to the command together; the command receives
            // them as given, with no length or emptiness check here, and there is no logging or
            // catch, so failures reach the caller unlogged.
            CLIQAPIDeleteCylinderFromDeltaLOALCommand cmd = new CLIQAPIDeleteCylinderFromDeltaLOALCommand(index, cylinderGroups, cylinderUIDs, Settings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Adds a cylinder to Delta LOAL
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="idSystem">The ID of the system</param>
        /// <param name="index">Number of Delta LOAL list</param>
        /// <param name="cylinderFCode">The cylinder's FCode</param>
        /// <param name="cylinderGroup">The cylinder's group</param>
        /// <param name="cylinderUIDs">The unique cylinders' IDs</param>
        public void AddCylinderToDeltaLOAL(CLIQAPIPDPort pdPort, int idSystem, int index, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs)
        {
            try
            {
                LogManager.LogTechnical($"Adding cylinder to delta LOAL");

                ProtectedBytes sid = Groups.GetGroupSID(idSystem, cylinderFCode, cylinderGroup);
                // All UIDs in the list share one group and therefore one SID; cylinders from
                // different groups need separate calls.
                CLIQAPIAddCylinderToDeltaLOALCommand cmd = new CLIQAPIAddCylinderToDeltaLOALCommand(index, cylinderGroup, cylinderUIDs, sid, Settings.SessionKeyA3);
                cmd.Send(pdPort);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Adds a cylinder to Delta LOAL using a short SID
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="idSystem">The ID of the system</param>
        /// <param name="index">Number of Delta LOAL list</param>
        /// <param name="cylinderFCode">The cylinder's FCode</param>
        /// <param name="cylinderGroup">The cylinder's group</param>
        /// <param name="cylinderUIDs">The unique cylinders' IDs</param>
        public void AddCylinderToDeltaLOAL_ShortSID(CLIQAPIPDPort pdPort, int idSystem, int index, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs)
        {
            try
            {
                LogManager.LogTechnical($"Adding cylinder to delta LOAL");

                ProtectedBytes sid = Groups.GetGroupSID(idSystem, cylinderFCode, cylinderGroup);

                // Both delta add variants log the same message, so the log cannot tell a short-SID
                // add from a full-SID add.
                ProtectedBytes shortSID = new CLIQAPIUtils().MakeSIDShortSID(sid);

                CLIQAPIAddCylinderToDeltaLOALCommand cmd = new CLIQAPIAddCylinderToDeltaLOALCommand(index, cylinderGroup, cylinderUIDs, shortSID, Settings.SessionKeyA3);
                cmd.Send(pdPort);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }


        /// <summary>
        /// Flushs a Delta LOAL
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="addedCylinders">number of cylinders to be added</param>
        /// <param name="deletedCylinders">number of cylinders to be deleted</param>
        public void FlushDeltaLOAL(CLIQAPIPDPort pdPort, int addedCylinders, int deletedCylinders)
        {
            try
            {
                LogManager.LogTechnical($"Flush Delta LOAL");

                // The added and deleted counts are forwarded as given and are not checked here
                // against the add and delete calls made before.
                CLIQAPIFlushDeltaLOALCommand cmd = new CLIQAPIFlushDeltaLOALCommand(addedCylinders, deletedCylinders, Settings.SessionKeyA3);
                cmd.Send(pdPort);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Delta LOAL CRC
        /// </summary>
        /// <param name="pdPort">The port to be used</param>
        /// <param name="crc">CRC token</param>
        /// <return>crc token</return>
        public int DeltaLOALCRC(CLIQAPIPDPort pdPort, ushort crc)
        {
            try
            {
                LogManager.LogTechnical($"Get Delta LOAL CRC");

                // The passed checksum goes into the command and the method returns the command's
                // reply as an int, although the input is a ushort.
                CLIQAPIDeltaLOALCRCCommand cmd = new CLIQAPIDeltaLOALCRCCommand(crc, Settings.SessionKeyA3);
                return cmd.Send(pdPort);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }
    }
}

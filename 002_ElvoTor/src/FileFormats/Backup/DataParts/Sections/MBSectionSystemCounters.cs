/*
 * Carries a system's next-id counters through a backup. GetData copies every counter from the
 * record that SystemCountersTransceiver returns for the system. SaveData copies them into a new
 * SystemCounters for the target system and creates it. SaveDemoData builds the same kind of object
 * for SystemCountersService. Each counter is moved as a plain integer with no change to its value.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionSystemCounters : MBDataPart
    {
        public MBSectionSystemCounters()
        {
            IDSystem = 0;
            NextIDKeyLine = 0;
            NextIDMechanicalKey = 0;
            NextIDCylinderGroup = 0;
            NextIDCylinder = 0;
            NextIDHandOut = 0;
            NextIDHandIn = 0;
            NextCylinderAccessesIndex = 0;
            NextIDJob = 0;
            NextIDPerson = 0;
            NextIDUser = 0;
            // The counters above start at 0 in a fresh record, but these three start at 1; GetData
            // overwrites all of them.
            NextIDScheduleTemplate = 1;
            NextIDRemotePD = 1;
            NextIDCylinderFirmwareUpgradeSession = 1;
        }

        /// <summary>
        /// This is the id of the system the counters were read from; both save paths use their
        /// idSystem argument instead.
        /// </summary>
        public int IDSystem { get; set; }
        public int NextIDKeyLine { get; set; }
        public int NextIDMechanicalKey { get; set; }
        public int NextIDCylinderGroup { get; set; }
        public int NextIDCylinder { get; set; }
        public int NextIDHandOut { get; set; }
        public int NextIDHandIn { get; set; }
        public int NextCylinderAccessesIndex { get; set; }
        public int NextIDJob { get; set; }
        public int NextIDPerson { get; set; }
        public int NextIDUser { get; set; }
        public int NextIDScheduleTemplate { get; set; }
        public int NextIDRemotePD { get; set; }
        public int NextIDCylinderFirmwareUpgradeSession { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            SystemCounters systemCounters = SystemCountersTransceiver.GetSystemCountersBySystem(idSystem);

            // IDSystem comes from the returned record, not from the idSystem argument.
            IDSystem = systemCounters.IDSystem;
            NextIDKeyLine = systemCounters.NextIDKeyLine;
            NextIDMechanicalKey = systemCounters.NextIDMechanicalKey;
            NextIDCylinderGroup = systemCounters.NextIDCylinderGroup;
            NextIDCylinder = systemCounters.NextIDCylinder;
            NextIDHandOut = systemCounters.NextIDHandOut;
            NextIDHandIn = systemCounters.NextIDHandIn;
            NextCylinderAccessesIndex = systemCounters.NextCylinderAccessesIndex;
            NextIDJob = systemCounters.NextIDJob;
            NextIDPerson = systemCounters.NextIDPerson;
            NextIDUser = systemCounters.NextIDUser;
            NextIDScheduleTemplate = systemCounters.NextIDScheduleTemplate;
            NextIDRemotePD = systemCounters.NextIDRemotePD;
            NextIDCylinderFirmwareUpgradeSession = systemCounters.NextIDCylinderFirmwareUpgradeSession;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            SystemCounters systemCounters = new SystemCounters();

            // The counters are written for the idSystem argument, so the same backup can fill a
            // system that has a different id.
            systemCounters.IDSystem = idSystem;
            systemCounters.NextIDKeyLine = NextIDKeyLine;
            systemCounters.NextIDMechanicalKey = NextIDMechanicalKey;
            systemCounters.NextIDCylinderGroup = NextIDCylinderGroup;
            systemCounters.NextIDCylinder = NextIDCylinder;
            systemCounters.NextIDHandOut = NextIDHandOut;
            systemCounters.NextIDHandIn = NextIDHandIn;
            systemCounters.NextCylinderAccessesIndex = NextCylinderAccessesIndex;
            systemCounters.NextIDJob = NextIDJob;
            systemCounters.NextIDPerson = NextIDPerson;
            systemCounters.NextIDUser = NextIDUser;
            systemCounters.NextIDScheduleTemplate = NextIDScheduleTemplate;
            systemCounters.NextIDRemotePD = NextIDRemotePD;
            systemCounters.NextIDCylinderFirmwareUpgradeSession = NextIDCylinderFirmwareUpgradeSession;

            SystemCountersTransceiver.CreateSystemCounters(systemCounters);
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The flag is set first, before the counters object is even built, so it is already
            // true when SetDemoSystemCounters runs.
            SystemCountersService.DataLoaded = true;

            // This builds the object from the stored values for the idSystem argument, as SaveData
            // does, but hands it to the service instead of creating it through the transceiver.
            SystemCounters systemCounters = new SystemCounters();

            systemCounters.IDSystem = idSystem;
            systemCounters.NextIDKeyLine = NextIDKeyLine;
            systemCounters.NextIDMechanicalKey = NextIDMechanicalKey;
            systemCounters.NextIDCylinderGroup = NextIDCylinderGroup;
            systemCounters.NextIDCylinder = NextIDCylinder;
            systemCounters.NextIDHandOut = NextIDHandOut;
            systemCounters.NextIDHandIn = NextIDHandIn;
            systemCounters.NextCylinderAccessesIndex = NextCylinderAccessesIndex;
            systemCounters.NextIDJob = NextIDJob;
            systemCounters.NextIDPerson = NextIDPerson;
            systemCounters.NextIDUser = NextIDUser;
            systemCounters.NextIDScheduleTemplate = NextIDScheduleTemplate;
            systemCounters.NextIDRemotePD = NextIDRemotePD;

            SystemCountersService.SetDemoSystemCounters(systemCounters);
        }
    }
}

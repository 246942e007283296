/*
 * Builds a SystemCounters object from a database row, reading every column as an integer at a
 * position looked up once by GenerateFieldIndexes. Each counter column has a public int field
 * holding its position, filled by name and read back under the same name. All positions start at
 * -1, and IsInitialized checks only IDSystem to decide whether the lookup has already run. A new
 * counter column needs a field, a lookup and a read line; otherwise Read passes -1 as its
 * position.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a system counters result set so rows can be read by index.
    /// </summary>
    public class SystemCountersFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each field holds the position of the column with the same name. A value of -1 means the
        /// position has not been looked up yet.
        /// </summary>
        public int IDSystem = -1;
        public int NextIDCKey = -1;
        public int NextIDCylinder = -1;
        public int NextIDCylinderGroup = -1;
        public int NextIDCylinderFirmwareUpgradeSession = -1;
        public int NextCylinderAccessesIndex = -1;
        public int NextIDElectronicKey = -1;
        public int NextIDHandIn = -1;
        public int NextIDHandOut = -1;
        public int NextIDJob = -1;
        public int NextIDKeyLine = -1;
        public int NextIDMechanicalKey = -1;
        public int NextIDPerson = -1;
        public int NextIDRemotePD = -1;
        public int NextIDScheduleTemplate = -1;
        public int NextIDUser = -1;

        public SystemCountersFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, because GenerateFieldIndexes sets all sixteen positions
                // in one call.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// The field, the column name and the line in Read must match. A name spelled differently
        /// here leaves the position pointing at a different column, or whatever GetFieldIndex
        /// returns for an unknown name.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.NextIDCKey = rows.GetFieldIndex("NextIDCKey");
            this.NextIDCylinder = rows.GetFieldIndex("NextIDCylinder");
            this.NextIDCylinderGroup = rows.GetFieldIndex("NextIDCylinderGroup");
            this.NextIDCylinderFirmwareUpgradeSession = rows.GetFieldIndex("NextIDCylinderFirmwareUpgradeSession");
            this.NextCylinderAccessesIndex = rows.GetFieldIndex("NextCylinderAccessesIndex");
            this.NextIDElectronicKey = rows.GetFieldIndex("NextIDElectronicKey");
            this.NextIDHandIn = rows.GetFieldIndex("NextIDHandIn");
            this.NextIDHandOut = rows.GetFieldIndex("NextIDHandOut");
            this.NextIDJob = rows.GetFieldIndex("NextIDJob");
            this.NextIDKeyLine = rows.GetFieldIndex("NextIDKeyLine");
            this.NextIDMechanicalKey = rows.GetFieldIndex("NextIDMechanicalKey");
            this.NextIDPerson = rows.GetFieldIndex("NextIDPerson");
            this.NextIDRemotePD = rows.GetFieldIndex("NextIDRemotePD");
            this.NextIDScheduleTemplate = rows.GetFieldIndex("NextIDScheduleTemplate");
            this.NextIDUser = rows.GetFieldIndex("NextIDUser");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public SystemCounters Read(IDatabaseRows rows)
        {
            // The counters are set inside the ValidationsIgnorer scope, which is disposed on exit,
            // even if a read throws.
            using (new ValidationsIgnorer())
            {
                SystemCounters result = new SystemCounters();
                // IDSystem ties the counters to their system. Every other value is copied straight
                // across as an integer, with no conversion or check.
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.NextIDCKey = rows.GetInteger(this.NextIDCKey);
                result.NextIDCylinder = rows.GetInteger(this.NextIDCylinder);
                result.NextIDCylinderGroup = rows.GetInteger(this.NextIDCylinderGroup);
                result.NextIDCylinderFirmwareUpgradeSession = rows.GetInteger(this.NextIDCylinderFirmwareUpgradeSession);
                // NextCylinderAccessesIndex is read in the same way as the NextID columns.
                result.NextCylinderAccessesIndex = rows.GetInteger(this.NextCylinderAccessesIndex);
                result.NextIDElectronicKey = rows.GetInteger(this.NextIDElectronicKey);
                result.NextIDHandIn = rows.GetInteger(this.NextIDHandIn);
                result.NextIDHandOut = rows.GetInteger(this.NextIDHandOut);
                result.NextIDJob = rows.GetInteger(this.NextIDJob);
                result.NextIDKeyLine = rows.GetInteger(this.NextIDKeyLine);
                result.NextIDMechanicalKey = rows.GetInteger(this.NextIDMechanicalKey);
                result.NextIDPerson = rows.GetInteger(this.NextIDPerson);
                result.NextIDRemotePD = rows.GetInteger(this.NextIDRemotePD);
                result.NextIDScheduleTemplate = rows.GetInteger(this.NextIDScheduleTemplate);
                result.NextIDUser = rows.GetInteger(this.NextIDUser);

                return result;
            }
        }
    }
}

/*
 * Reads one extended schedule record: a PID followed by seven day entries from Sunday to Saturday.
 * Each day is a flag and two Int16 values named start and end, so the record is a fixed run of one
 * integer and seven flag-short-short triples read straight into properties. Nothing checks the
 * values, so a start after its end, or a cleared flag with times set, is kept as found.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules
{
    /// <summary>
    /// Handles extended schedule sections tagged version 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.ExtSchedules, 1, 0)]
    public class SGUFISectionExtSchedules_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        /// <summary>
        /// Each day owns a Work, Start and End property, and the week begins with Sunday, matching
        /// the read order below.
        /// </summary>
        public Boolean TimeInfoScheduleSunWork { get; set; }
        public Int16 TimeInfoScheduleSunStart { get; set; }
        public Int16 TimeInfoScheduleSunEnd { get; set; }
        public Boolean TimeInfoScheduleMonWork { get; set; }
        public Int16 TimeInfoScheduleMonStart { get; set; }
        public Int16 TimeInfoScheduleMonEnd { get; set; }
        public Boolean TimeInfoScheduleTueWork { get; set; }
        public Int16 TimeInfoScheduleTueStart { get; set; }
        public Int16 TimeInfoScheduleTueEnd { get; set; }
        public Boolean TimeInfoScheduleWedWork { get; set; }
        public Int16 TimeInfoScheduleWedStart { get; set; }
        public Int16 TimeInfoScheduleWedEnd { get; set; }
        public Boolean TimeInfoScheduleThuWork { get; set; }
        public Int16 TimeInfoScheduleThuStart { get; set; }
        public Int16 TimeInfoScheduleThuEnd { get; set; }
        public Boolean TimeInfoScheduleFriWork { get; set; }
        public Int16 TimeInfoScheduleFriStart { get; set; }
        public Int16 TimeInfoScheduleFriEnd { get; set; }
        public Boolean TimeInfoScheduleSatWork { get; set; }
        public Int16 TimeInfoScheduleSatStart { get; set; }
        public Int16 TimeInfoScheduleSatEnd { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            PID = reader.ReadInteger();
            // Days are read Sunday first. Reading them in another order, or swapping start and
            // end, would give one day's values to another with no error, because every day has the
            // same types.
            TimeInfoScheduleSunWork = reader.ReadBoolean();
            TimeInfoScheduleSunStart = reader.ReadShort();
            TimeInfoScheduleSunEnd = reader.ReadShort();
            TimeInfoScheduleMonWork = reader.ReadBoolean();
            TimeInfoScheduleMonStart = reader.ReadShort();
            TimeInfoScheduleMonEnd = reader.ReadShort();
            TimeInfoScheduleTueWork = reader.ReadBoolean();
            TimeInfoScheduleTueStart = reader.ReadShort();
            TimeInfoScheduleTueEnd = reader.ReadShort();
            TimeInfoScheduleWedWork = reader.ReadBoolean();
            TimeInfoScheduleWedStart = reader.ReadShort();
            TimeInfoScheduleWedEnd = reader.ReadShort();
            TimeInfoScheduleThuWork = reader.ReadBoolean();
            TimeInfoScheduleThuStart = reader.ReadShort();
            TimeInfoScheduleThuEnd = reader.ReadShort();
            TimeInfoScheduleFriWork = reader.ReadBoolean();
            TimeInfoScheduleFriStart = reader.ReadShort();
            TimeInfoScheduleFriEnd = reader.ReadShort();
            TimeInfoScheduleSatWork = reader.ReadBoolean();
            TimeInfoScheduleSatStart = reader.ReadShort();
            // Saturday's end is the last field, and no version check follows, so this layout is
            // the whole record.
            TimeInfoScheduleSatEnd = reader.ReadShort();
        }
    }
}

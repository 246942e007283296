using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Schedules;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// One slot of an advanced schedule in a backup; the days are held as bytes.
    /// </summary>
    public class MBSectionAdvancedKeyScheduleSlot : MBDataPart
    {
        public byte FromDayOfWeek { get; set; }
        public DateTime? FromTime { get; set; }
        public byte ToDayOfWeek { get; set; }
        public DateTime? ToTime { get; set; }

        public void GetData(MBContext context, KeyAdvancedScheduleSlot slot)
        {
            FromDayOfWeek = (byte)slot.FromDayOfWeek;
            FromTime = slot.FromTime;
            ToDayOfWeek = (byte)slot.ToDayOfWeek;
            ToTime = slot.ToTime;
        }

        /// <summary>
        /// Adds the slot to the end of the schedule.
        /// </summary>
        public void SaveData(MBContext context, KeyAdvancedSchedule schedule)
        {
            schedule.Slots.Add(new KeyAdvancedScheduleSlot()
            {
                FromDayOfWeek = (ScheduleDayOfWeek)FromDayOfWeek,
                FromTime = FromTime,
                ToDayOfWeek = (ScheduleDayOfWeek)ToDayOfWeek,
                ToTime = ToTime
            });
        }
    }
}

using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using System;
using System.IO;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Turns the schedule of a key or of a schedule template into the bytes stored with it and back.
    /// A standard schedule is its seven days from Monday, each enabled and its from and to times; an
    /// advanced one is the number of its slots, then each slot's from and to day and time. A time
    /// is a flag for whether it is set, then its ticks.
    /// </summary>
    public static class ScheduleDataParser
    {
        #region Public methods
        /// <summary>
        /// A mode with no schedule, or no schedule data, gives null.
        /// </summary>
        public static byte[] DataToRaw(KeyScheduleMode scheduleMode, object scheduleData)
        {
            if (scheduleData == null || (scheduleMode != KeyScheduleMode.Standard && scheduleMode != KeyScheduleMode.Advanced))
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                if (scheduleMode == KeyScheduleMode.Standard)
                {
                    foreach (KeyStandardScheduleDay day in getDays((KeyStandardSchedule)scheduleData))
                    {
                        writer.Write(day.Enabled);
                        writeTime(writer, day.FromTime);
                        writeTime(writer, day.ToTime);
                    }
                }
                else
                {
                    KeyAdvancedSchedule advancedSchedule = (KeyAdvancedSchedule)scheduleData;
                    writer.Write(advancedSchedule.Slots.Count);
                    foreach (KeyAdvancedScheduleSlot slot in advancedSchedule.Slots)
                    {
                        writer.Write((int)slot.FromDayOfWeek);
                        writeTime(writer, slot.FromTime);
                        writer.Write((int)slot.ToDayOfWeek);
                        writeTime(writer, slot.ToTime);
                    }
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Null or empty data, or a mode with no schedule, gives null.
        /// </summary>
        public static object RawToData(KeyScheduleMode scheduleMode, byte[] raw)
        {
            if (raw == null || raw.Length == 0 || (scheduleMode != KeyScheduleMode.Standard && scheduleMode != KeyScheduleMode.Advanced))
            {
                return null;
            }

            using (BinaryReader reader = new BinaryReader(new MemoryStream(raw)))
            {
                if (scheduleMode == KeyScheduleMode.Standard)
                {
                    KeyStandardSchedule standardSchedule = new KeyStandardSchedule();
                    foreach (KeyStandardScheduleDay day in getDays(standardSchedule))
                    {
                        day.Enabled = reader.ReadBoolean();
                        day.FromTime = readTime(reader);
                        day.ToTime = readTime(reader);
                    }

                    return standardSchedule;
                }

                KeyAdvancedSchedule advancedSchedule = new KeyAdvancedSchedule();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                    slot.FromDayOfWeek = (ScheduleDayOfWeek)reader.ReadInt32();
                    slot.FromTime = readTime(reader);
                    slot.ToDayOfWeek = (ScheduleDayOfWeek)reader.ReadInt32();
                    slot.ToTime = readTime(reader);
                    advancedSchedule.Slots.Add(slot);
                }

                return advancedSchedule;
            }
        }
        #endregion

        #region Private methods
        private static KeyStandardScheduleDay[] getDays(KeyStandardSchedule schedule)
        {
            return new[] { schedule.Monday, schedule.Tuesday, schedule.Wednesday, schedule.Thursday, schedule.Friday, schedule.Saturday, schedule.Sunday };
        }

        private static void writeTime(BinaryWriter writer, DateTime? time)
        {
            writer.Write(time.HasValue);
            writer.Write(time.HasValue ? time.Value.Ticks : 0L);
        }

        private static DateTime? readTime(BinaryReader reader)
        {
            bool hasValue = reader.ReadBoolean();
            long ticks = reader.ReadInt64();

            return hasValue ? new DateTime(ticks) : (DateTime?)null;
        }
        #endregion
    }
}

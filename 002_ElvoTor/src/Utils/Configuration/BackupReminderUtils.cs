/*
 * Both conversions walk the seven days in the order that Days gives, so day i always sits at byte
 * offset i * 5. Only the hour, minute and second of a time are written. On reading, a time is
 * rebuilt on DateTime.MinValue. If the data is shorter than 35 bytes, only the days it fully holds
 * are read.
 */
using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.DataModel.SubModel.Configuration.Sub;
using System;

namespace ElvoTor.Utils.Configuration
{
    /// <summary>
    /// Packs the weekly backup reminders into bytes for the backup files, and back: five bytes a
    /// day from Monday to Sunday (enabled, has a time, hour, minute, second).
    /// </summary>
    public class BackupReminderUtils
    {
        private const int BYTES_PER_DAY = 5;

        public BackupReminderUtils()
        {
        }

        public byte[] ConfigurationBackupReminderWeekToBytes(ConfigurationBackupReminderWeek week)
        {
            ConfigurationBackupReminderDay[] days = Days(week);
            // Seven days give 35 bytes. A day without FromTime keeps its bytes 1 to 4 at zero.
            byte[] data = new byte[days.Length * BYTES_PER_DAY];
            for (int i = 0; i < days.Length; i++)
            {
                int offset = i * BYTES_PER_DAY;
                data[offset] = (byte)(days[i].Enabled ? 1 : 0);
                if (days[i].FromTime.HasValue)
                {
                    data[offset + 1] = 1;
                    data[offset + 2] = (byte)days[i].FromTime.Value.Hour;
                    data[offset + 3] = (byte)days[i].FromTime.Value.Minute;
                    data[offset + 4] = (byte)days[i].FromTime.Value.Second;
                }
            }
            return data;
        }

        /// <summary>
        /// Days missing from the data stay disabled and without a time.
        /// </summary>
        public ConfigurationBackupReminderWeek BytesToConfigurationBackupReminderWeek(byte[] data)
        {
            ConfigurationBackupReminderWeek week = new ConfigurationBackupReminderWeek();
            ConfigurationBackupReminderDay[] days = Days(week);
            // The loop stops after the last complete day. For 12 bytes, days 0 and 1 are read
            // (ending at bytes 5 and 10). Day 2 would need 15 bytes, so the loop ends there.
            for (int i = 0; i < days.Length && (i + 1) * BYTES_PER_DAY <= data.Length; i++)
            {
                int offset = i * BYTES_PER_DAY;
                // A time flag of 1 followed by bytes 8, 30, 0 gives 08:30:00 on DateTime.MinValue.
                if (data[offset + 1] == 1)
                    days[i].FromTime = DateTime.MinValue.Add(new TimeSpan(data[offset + 2], data[offset + 3], data[offset + 4]));
                days[i].Enabled = data[offset] == 1;
            }
            return week;
        }

        private static ConfigurationBackupReminderDay[] Days(ConfigurationBackupReminderWeek week)
        {
            // This order fixes each day's offset in both directions, so changing it would read
            // stored days as the wrong weekdays.
            return new[] { week.Monday, week.Tuesday, week.Wednesday, week.Thursday, week.Friday, week.Saturday, week.Sunday };
        }
    }
}

/*
 * Stores a weekly schedule as three parallel lists with one entry per day. Index 0 is Monday and
 * index 6 is Sunday, as Days fixes. GetData appends the seven days of a schedule. CreateSchedule
 * writes the lists back into a new KeyStandardSchedule, which both SaveData overloads assign to a
 * key or to a schedule template.
 */
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Standard (weekly) schedule in a backup: for each day from Monday to Sunday whether it is
    /// enabled and its times.
    /// </summary>
    [XmlRoot("StandardSchedule")]
    public class MBSectionStandardKeySchedule : MBDataPart
    {
        public MBSectionStandardKeySchedule()
        {
            DaysEnabled = new List<bool>();
            DaysFromTime = new List<DateTime?>();
            DaysToTime = new List<DateTime?>();
        }

        /// <summary>
        /// Each list is written as a wrapper element holding one item element per day.
        /// </summary>
        [XmlArrayItem("Enabled")]
        public List<bool> DaysEnabled { get; set; }

        [XmlArrayItem("FromTime")]
        public List<DateTime?> DaysFromTime { get; set; }

        [XmlArrayItem("ToTime")]
        public List<DateTime?> DaysToTime { get; set; }

        public void GetData(MBContext context, KeyStandardSchedule schedule)
        {
            foreach (KeyStandardScheduleDay day in Days(schedule))
            {
                DaysEnabled.Add(day.Enabled);
                DaysFromTime.Add(day.FromTime);
                DaysToTime.Add(day.ToTime);
            }
        }

        public void SaveData(MBContext context, ElvoTor.DataModel.ElectronicKey electronicKey)
        {
            electronicKey.ScheduleData = CreateSchedule();
        }

        public void SaveData(MBContext context, ElvoTor.DataModel.ScheduleTemplate scheduleTemplate)
        {
            scheduleTemplate.ScheduleData = CreateSchedule();
        }

        private KeyStandardSchedule CreateSchedule()
        {
            KeyStandardSchedule schedule = new KeyStandardSchedule();
            KeyStandardScheduleDay[] days = Days(schedule);
            // The loop stops at seven days or at the number of stored entries, whichever is
            // smaller. A backup with 5 entries sets Monday to Friday, and the other days keep the
            // defaults of the new schedule. DaysFromTime and DaysToTime must be at least as long
            // as DaysEnabled, or indexing them throws an ArgumentOutOfRangeException.
            for (int i = 0; i < days.Length && i < DaysEnabled.Count; i++)
            {
                days[i].Enabled = DaysEnabled[i];
                days[i].FromTime = DaysFromTime[i];
                days[i].ToTime = DaysToTime[i];
            }
            return schedule;
        }

        private static KeyStandardScheduleDay[] Days(KeyStandardSchedule schedule)
        {
            // This order defines what each list index means. Changing it would move the days of
            // every stored backup.
            return new[] { schedule.Monday, schedule.Tuesday, schedule.Wednesday, schedule.Thursday, schedule.Friday, schedule.Saturday, schedule.Sunday };
        }
    }
}

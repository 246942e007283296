/*
 * Takes a snapshot of an electronic key's schedule as job extra data, so it can be stored as bytes
 * and restored later. The constructor reads the key's schedule mode. From a standard schedule it
 * fills the seven weekday groups, and from an advanced one it builds a list of slot copies; the
 * other group stays at its defaults. JobExtraDataAdvancedScheduleSlot is the serializable copy of
 * one advanced slot. Serialize and Deserialize round-trip the whole object through Serializer, and
 * Deserialize copies each property back onto this instance.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Schedules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// Holds the start day and time and the end day and time of one advanced slot, copied field by
    /// field from a KeyAdvancedScheduleSlot.
    /// </summary>
    [Serializable]
    public class JobExtraDataAdvancedScheduleSlot
    {
        public JobExtraDataAdvancedScheduleSlot()
        {
        }

        public JobExtraDataAdvancedScheduleSlot(KeyAdvancedScheduleSlot slot)
        {
            this.FromDayOfWeek = slot.FromDayOfWeek;
            this.FromTime = slot.FromTime;
            this.ToDayOfWeek = slot.ToDayOfWeek;
            this.ToTime = slot.ToTime;
        }

        public ScheduleDayOfWeek FromDayOfWeek { get; set; }
        public DateTime? FromTime { get; set; }
        public ScheduleDayOfWeek ToDayOfWeek { get; set; }
        public DateTime? ToTime { get; set; }
    }



    [Serializable]
    public class JobExtraDataOriginalSchedule : JobExtraData
    {

        public JobExtraDataOriginalSchedule()
        {
        }

        /// <summary>
        /// Any mode other than Standard is treated as advanced, and ScheduleData is cast to the
        /// matching type, so a mismatch between mode and data throws InvalidCastException. Only the
        /// chosen group is filled. For a standard key, AdvancesScheduleSlots stays null and
        /// NumSlots stays zero; for an advanced key, every weekday stays disabled with null times.
        /// </summary>
        public JobExtraDataOriginalSchedule(ElectronicKey originalKey)
        {
            this.ScheduleMode = originalKey.ScheduleMode;

            if (this.ScheduleMode == KeyScheduleMode.Standard)
                Load((KeyStandardSchedule)originalKey.ScheduleData);
            else
                Load((KeyAdvancedSchedule)originalKey.ScheduleData);
        }

        /// <summary>
        /// Copies the enabled flag and the from and to times of each of the seven days, Sunday
        /// first, into the flat per-day properties.
        /// </summary>
        private void Load (KeyStandardSchedule scheduleData)
        {
            this.SundayEnabled = scheduleData.Sunday.Enabled;
            this.SundayFrom = scheduleData.Sunday.FromTime;
            this.SundayTo = scheduleData.Sunday.ToTime;

            this.MondayEnabled = scheduleData.Monday.Enabled;
            this.MondayFrom = scheduleData.Monday.FromTime;
            this.MondayTo = scheduleData.Monday.ToTime;

            this.TuesdayEnabled = scheduleData.Tuesday.Enabled;
            this.TuesdayFrom = scheduleData.Tuesday.FromTime;
            this.TuesdayTo = scheduleData.Tuesday.ToTime;

            this.WednesdayEnabled = scheduleData.Wednesday.Enabled;
            this.WednesdayFrom = scheduleData.Wednesday.FromTime;
            this.WednesdayTo = scheduleData.Wednesday.ToTime;

            this.ThursdayEnabled = scheduleData.Thursday.Enabled;
            this.ThursdayFrom = scheduleData.Thursday.FromTime;
            this.ThursdayTo = scheduleData.Thursday.ToTime;

            this.FridayEnabled = scheduleData.Friday.Enabled;
            this.FridayFrom = scheduleData.Friday.FromTime;
            this.FridayTo = scheduleData.Friday.ToTime;

            this.SaturdayEnabled = scheduleData.Saturday.Enabled;
            this.SaturdayFrom = scheduleData.Saturday.FromTime;
            this.SaturdayTo = scheduleData.Saturday.ToTime;
        }

        /// <summary>
        /// NumSlots records the slot count at load time and bounds the loop. For example, three
        /// slots give NumSlots 3 and three new slot copies at indexes 0 to 2, in source order. An
        /// empty schedule gives NumSlots 0 and an empty, non-null list.
        /// </summary>
        private void Load(KeyAdvancedSchedule scheduleData)
        {
            this.NumSlots = scheduleData.Slots.Count;
            this.AdvancesScheduleSlots = new List<JobExtraDataAdvancedScheduleSlot>();
            int index = 0;
            while(index < NumSlots)
            {
                this.AdvancesScheduleSlots.Add(new JobExtraDataAdvancedScheduleSlot(scheduleData.Slots[index]));
                index++;
            }
        }


        public KeyScheduleMode ScheduleMode { get; set; }

        public int NumSlots { get; set; }
        public List<JobExtraDataAdvancedScheduleSlot> AdvancesScheduleSlots { get; set; }

        public bool SundayEnabled { get; set; }
        public DateTime? SundayFrom { get; set; }
        public DateTime? SundayTo { get; set; }

        public bool MondayEnabled { get; set; }
        public DateTime? MondayFrom { get; set; }
        public DateTime? MondayTo { get; set; }

        public bool TuesdayEnabled { get; set; }
        public DateTime? TuesdayFrom { get; set; }
        public DateTime? TuesdayTo { get; set; }

        public bool WednesdayEnabled { get; set; }
        public DateTime? WednesdayFrom { get; set; }
        public DateTime? WednesdayTo { get; set; }

        public bool ThursdayEnabled { get; set; }
        public DateTime? ThursdayFrom { get; set; }
        public DateTime? ThursdayTo { get; set; }

        public bool FridayEnabled { get; set; }
        public DateTime? FridayFrom { get; set; }
        public DateTime? FridayTo { get; set; }

        public bool SaturdayEnabled { get; set; }
        public DateTime? SaturdayFrom { get; set; }
        public DateTime? SaturdayTo { get; set; }



        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }

        /// <summary>
        /// Reads a separate instance from the bytes and copies every property onto this one. The
        /// slot list is taken over by reference from that instance rather than copied. A property
        /// left out of this list keeps whatever value this instance already had.
        /// </summary>
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            JobExtraDataOriginalSchedule restored = (JobExtraDataOriginalSchedule)Serializer.Deserialize(stream);

            this.ScheduleMode = restored.ScheduleMode;

            this.NumSlots = restored.NumSlots;
            this.AdvancesScheduleSlots = restored.AdvancesScheduleSlots;
            
            this.SundayEnabled = restored.SundayEnabled;
            this.SundayFrom = restored.SundayFrom;
            this.SundayTo = restored.SundayTo;

            this.MondayEnabled = restored.MondayEnabled;
            this.MondayFrom = restored.MondayFrom;
            this.MondayTo = restored.MondayTo;

            this.TuesdayEnabled = restored.TuesdayEnabled;
            this.TuesdayFrom = restored.TuesdayFrom;
            this.TuesdayTo = restored.TuesdayTo;

            this.WednesdayEnabled = restored.WednesdayEnabled;
            this.WednesdayFrom = restored.WednesdayFrom;
            this.WednesdayTo = restored.WednesdayTo;

            this.ThursdayEnabled = restored.ThursdayEnabled;
            this.ThursdayFrom = restored.ThursdayFrom;
            this.ThursdayTo = restored.ThursdayTo;

            this.FridayEnabled = restored.FridayEnabled;
            this.FridayFrom = restored.FridayFrom;
            this.FridayTo = restored.FridayTo;

            this.SaturdayEnabled = restored.SaturdayEnabled;
            this.SaturdayFrom = restored.SaturdayFrom;
            this.SaturdayTo = restored.SaturdayTo;
        }
    }
}

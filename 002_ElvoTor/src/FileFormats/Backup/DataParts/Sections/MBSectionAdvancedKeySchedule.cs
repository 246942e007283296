/*
 * Converts an advanced key schedule between its data-model form and an AdvancedSchedule XML
 * element holding one Slot element per slot. GetData fills this section from a schedule so it can
 * be written out. Either SaveData overload rebuilds a fresh schedule from the stored slots and
 * attaches it to an electronic key or to a schedule template.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("AdvancedSchedule")]
    public class MBSectionAdvancedKeySchedule : MBDataPart
    {
        
        
        
        public MBSectionAdvancedKeySchedule()
        {
            // Created here so GetData can append without a null check; an empty list writes no
            // Slot elements.
            this.Slots = new List<MBSectionAdvancedKeyScheduleSlot>();
        }

        
        [XmlElement("Slot")]
        public List<MBSectionAdvancedKeyScheduleSlot> Slots { get; set; }


        
        /// <summary>
        /// Appends rather than replaces, so calling it twice on one instance duplicates every slot;
        /// slot order follows the source schedule.
        /// </summary>
        public void GetData(MBContext context, ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule schedule)
        {
            var slots = schedule.Slots;
            var count = slots.Count;
            for (var i = 0; i < count; i++)
            {
                var slot = slots[i];
                var sectionSlot = new MBSectionAdvancedKeyScheduleSlot();
                sectionSlot.GetData(context, slot);
                this.Slots.Add(sectionSlot);
            }
        }

        
        public void SaveData(MBContext context, ElvoTor.DataModel.ElectronicKey electronicKey)
        {
            var schedule = new ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule();
            this.populateSchedule(context, ref schedule);
            // Assigned only after every slot has been written, so if a slot throws, the key keeps
            // its previous schedule data.
            electronicKey.ScheduleData = schedule;
        }

        
        public void SaveData(MBContext context, ElvoTor.DataModel.ScheduleTemplate scheduleTemplate)
        {
            var schedule = new ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule();
            this.populateSchedule(context, ref schedule);
            scheduleTemplate.ScheduleData = schedule;
        }

        /// <summary>
        /// Every slot writes into the same schedule instance, in list order.
        /// </summary>
        private void populateSchedule(MBContext context, ref ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule schedule)
        {
            var count = this.Slots.Count;
            for (var i = 0; i < count; i++)
            {
                this.Slots[i].SaveData(context, schedule);
            }
        }
    }
}

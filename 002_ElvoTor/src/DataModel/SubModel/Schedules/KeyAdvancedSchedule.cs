/*
 * Holds an advanced key schedule as an ordered, observable list of slots, and supports deep copy,
 * in-place assignment and positional comparison. The slot collection is created once and never
 * replaced, so anything watching it sees the changes made by AssignEntity as clears and adds.
 */
using System;
using System.Xml.Serialization;

using ElvoTor.Utils.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    [Serializable]
    public class KeyAdvancedSchedule : PropertyChangedNotifier
    {
        private ObservableCollection<KeyAdvancedScheduleSlot> _Slots;

        public KeyAdvancedSchedule()
        {
            _Slots = new ObservableCollection<KeyAdvancedScheduleSlot>();
        }

        public ObservableCollection<KeyAdvancedScheduleSlot> Slots
        {
            get { return _Slots; }
        }

        public KeyAdvancedSchedule CloneEntity()
        {
            KeyAdvancedSchedule entity = new KeyAdvancedSchedule();

            int size = this.Slots.Count;
            for(int index = 0; index < size; ++index)
            {
                KeyAdvancedScheduleSlot slot = this.Slots[index].CloneEntity();
                entity.Slots.Add(slot);
            }

            return entity;
        }

        /// <summary>
        /// Clears Slots and adds a fresh copy of each source slot, so the two schedules share no
        /// slot objects. Passing this same instance empties it, because Clear runs before the
        /// source count is read.
        /// </summary>
        public void AssignEntity(KeyAdvancedSchedule scheduleData)
        {
            Slots.Clear();
            int size = scheduleData.Slots.Count;

            for (int index = 0; index < size; ++index)
            {
                KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                slot.AssignEntity(scheduleData.Slots[index]);
                Slots.Add(slot);
            }
        }

        /// <summary>
        /// Slots are matched by index, so schedules with the same slots in a different order
        /// compare unequal.
        /// </summary>
        public static bool Compare(KeyAdvancedSchedule schedule1, KeyAdvancedSchedule schedule2)
        {
            int size1 = schedule1.Slots.Count;
            int size2 = schedule2.Slots.Count;
            if (size1 != size2)
                return false;

            for(int index = 0; index < size1; ++index)
            {
                if (!KeyAdvancedScheduleSlot.Compare(schedule1.Slots[index], schedule2.Slots[index]))
                    return false;
            }

            return true;
        }

        public bool HasInformation()
        {
            return Slots.Count > 0 ;
        }
    }
}

using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Keys;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Clock, daylight saving time, validity and schedules of the key on a port
    /// </summary>
    public interface ICLIQAPITime
    {
        /// <summary>
        /// Sets the clock of the key
        /// </summary>
        void SetTime(CLIQAPIPDPort pdPort, DateTime dateTime);

        /// <summary>
        /// Sets the daylight saving time changes of the key
        /// </summary>
        void SetDST(CLIQAPIPDPort pdPort, DateTime? dstSummer, DateTime? dstWinter);

        /// <summary>
        /// Sets the validity of the key
        /// </summary>
        void SetKeyValidity(CLIQAPIPDPort pdPort, KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo);

        /// <summary>
        /// Sets the standard schedule of the key
        /// </summary>
        void SetKeyStandardSchedule(CLIQAPIPDPort pdPort, KeyStandardSchedule schedule);

        /// <summary>
        /// Sets one slot (from 1) of the advanced schedule of the key
        /// </summary>
        void SetKeyAdvancedScheduleSlot(CLIQAPIPDPort pdPort, KeyAdvancedScheduleSlot slot, byte slotNumber);

        /// <summary>
        /// Reads the schedule of one day (1 to 7) of the key into the schedule
        /// </summary>
        void GetOperationalSchedule(CLIQAPIPDPort pdPort, int day, ElectronicKey electronicKey, KeyStandardSchedule schedule);
    }
}

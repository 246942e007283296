// Stand-in for the programming device: no CLIQ device is here, so the time, validity and
// schedules of a key are written to none and its operational schedule is read from none.
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPITime : CLIQAPIBase, ICLIQAPITime
    {
        public void SetTime(CLIQAPIPDPort pdPort, DateTime dateTime)
        {
            LogManager.LogTechnical($"CLIQAPITime.SetTime - {pdPort}");
        }

        public void SetDST(CLIQAPIPDPort pdPort, DateTime? dstSummer, DateTime? dstWinter)
        {
            LogManager.LogTechnical($"CLIQAPITime.SetDST - {pdPort}");
        }

        public void SetKeyValidity(CLIQAPIPDPort pdPort, KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo)
        {
            LogManager.LogTechnical($"CLIQAPITime.SetKeyValidity - {pdPort}: {validityMode}");
        }

        public void SetKeyStandardSchedule(CLIQAPIPDPort pdPort, KeyStandardSchedule schedule)
        {
            LogManager.LogTechnical($"CLIQAPITime.SetKeyStandardSchedule - {pdPort}");
        }

        public void SetKeyAdvancedScheduleSlot(CLIQAPIPDPort pdPort, KeyAdvancedScheduleSlot slot, byte slotNumber)
        {
            LogManager.LogTechnical($"CLIQAPITime.SetKeyAdvancedScheduleSlot - {pdPort}: {slotNumber}");
        }

        public void GetOperationalSchedule(CLIQAPIPDPort pdPort, int day, ElectronicKey electronicKey, KeyStandardSchedule schedule)
        {
            LogManager.LogTechnical($"CLIQAPITime.GetOperationalSchedule - {pdPort}: {day}");
        }
    }
}

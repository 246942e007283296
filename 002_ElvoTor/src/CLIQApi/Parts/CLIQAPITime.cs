// Stand-in for the programming device: the commands that set the time, validity and schedules
// of a key and read its operational schedule are not in the program's source, so each is
// answered as one the device does not know.
using ElvoTor.CLIQApi.Exceptions.ACK;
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
            throw new CLIQAPIACKUnknownCommandCodeException();
        }

        public void SetDST(CLIQAPIPDPort pdPort, DateTime? dstSummer, DateTime? dstWinter)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }

        public void SetKeyValidity(CLIQAPIPDPort pdPort, KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }

        public void SetKeyStandardSchedule(CLIQAPIPDPort pdPort, KeyStandardSchedule schedule)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }

        public void SetKeyAdvancedScheduleSlot(CLIQAPIPDPort pdPort, KeyAdvancedScheduleSlot slot, byte slotNumber)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }

        public void GetOperationalSchedule(CLIQAPIPDPort pdPort, int day, ElectronicKey electronicKey, KeyStandardSchedule schedule)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}

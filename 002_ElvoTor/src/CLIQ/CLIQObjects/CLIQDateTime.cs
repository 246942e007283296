using System;

namespace ElvoTor.CLIQ.CLIQObjects
{
    /// <summary>
    /// Date and time as CLIQ devices store them in two words: the date as bits 15-9 years from
    /// 2000, 8-5 month, 4-0 day; the time as bits 15-11 hour, 10-5 minute, 4-0 seconds halved.
    /// </summary>
    public class CLIQDateTime
    {
        /// <summary>
        /// A value that names no valid date gives DateTime.MinValue.
        /// </summary>
        public DateTime CLIQDateTimeToDateTime(ushort date, ushort time)
        {
            int year = 2000 + (date >> 9);
            int month = (date >> 5) & 0x0F;
            int day = date & 0x1F;
            int hour = time >> 11;
            int minute = (time >> 5) & 0x3F;
            int second = (time & 0x1F) * 2;

            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month) || hour > 23 || minute > 59 || second > 59)
            {
                return DateTime.MinValue;
            }

            return new DateTime(year, month, day, hour, minute, second);
        }

        public ushort GetCLIQDate(DateTime dateTime)
        {
            return (ushort)(((dateTime.Year - 2000) << 9) | (dateTime.Month << 5) | dateTime.Day);
        }

        public ushort GetCLIQTime(DateTime dateTime)
        {
            return (ushort)((dateTime.Hour << 11) | (dateTime.Minute << 5) | (dateTime.Second / 2));
        }
    }
}

/*
 * Builds the byte commands for remote programming jobs as static methods with no state. Each
 * public method gathers its own fields in order and hands them, together with its command code, a
 * time and a message number, to Command, which writes the shared header in front. Dates and times
 * go through AddDateTime, which converts them with CLIQDateTime. Every call returns a new array.
 */
using System;
using System.Collections.Generic;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Stand-in for the command encoder of the remote programming devices: their command format is
    /// not in the first commit and is not rebuilt. Each command is laid out plainly as its code,
    /// the message number (two bytes, little-endian), the delivery date and time in the CLIQ words
    /// and the command's own fields, so that the remote programming jobs can be built and sent.
    /// </summary>
    public static class CLIQAPIRemotePDCommandGenerator
    {
        #region Constants

        /// <summary>
        /// Command codes, written as the first byte of each command; each public method uses
        /// exactly one of them.
        /// </summary>
        private const byte OPEN_SESSION = 0x01;
        private const byte CLOSE_SESSION = 0x02;
        private const byte SET_KEY_VALIDITY = 0x10;
        private const byte SET_KEY_STANDARD_SCHEDULE = 0x11;
        private const byte SET_KEY_ADVANCED_SCHEDULE_SLOT = 0x12;
        private const byte ADD_CYLINDER_TO_LOAL = 0x20;
        private const byte DELETE_LOAL = 0x21;
        private const byte READ_AUDIT_TRAIL = 0x30;

        #endregion

        #region Public methods

        public static byte[] GenerateOpenSessionCommand(ProtectedBytes remoteKeyEncrypted, DateTime timeStamp, ProtectedBytes remoteKey)
        {
            // The message number is always 0 here, and the payload is the array returned by
            // remoteKeyEncrypted.GetData(), passed whole as the params data.
            return Command(OPEN_SESSION, timeStamp, 0, remoteKeyEncrypted.GetData());
        }

        public static byte[] GenerateCloseSessionCommand(DateTime timeStamp, ProtectedBytes remoteKey, int messageNumber)
        {
            // No payload: the command is just the header of code, message number and the date and
            // time of timeStamp.
            return Command(CLOSE_SESSION, timeStamp, messageNumber);
        }

        public static byte[] GenerateSetKeyValidityCommand(DateTime deliveryTime, ProtectedBytes electronicKeySecret, int messageNumber, KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo)
        {
            // Payload order is the mode cast to one byte, then From, then To; an absent bound
            // takes the same space as a present one, so the layout never shifts.
            List<byte> data = new List<byte>() { (byte)validityMode };
            AddDateTime(data, validityFrom);
            AddDateTime(data, validityTo);
            return Command(SET_KEY_VALIDITY, deliveryTime, messageNumber, data.ToArray());
        }

        public static byte[] GenerateSetKeyStandardScheduleCommand(DateTime deliveryTime, ProtectedBytes electronicKeySecret, int messageNumber, KeyStandardSchedule standardSchedule)
        {
            List<byte> data = new List<byte>();
            // Days go Monday to Sunday in this fixed order, each as an enabled byte (1 or 0)
            // followed by its from and to times, so a receiver finds a day by its position alone.
            foreach (KeyStandardScheduleDay day in new[] { standardSchedule.Monday, standardSchedule.Tuesday, standardSchedule.Wednesday, standardSchedule.Thursday, standardSchedule.Friday, standardSchedule.Saturday, standardSchedule.Sunday })
            {
                data.Add((byte)(day.Enabled ? 1 : 0));
                AddDateTime(data, day.FromTime);
                AddDateTime(data, day.ToTime);
            }

            return Command(SET_KEY_STANDARD_SCHEDULE, deliveryTime, messageNumber, data.ToArray());
        }

        public static byte[] GenerateSetKeyAdvancedScheduleSlotCommand(DateTime deliveryTime, ProtectedBytes electronicKeySecret, int messageNumber, KeyAdvancedScheduleSlot slot, byte slotNumber)
        {
            // The slot number comes first, then each end of the slot as a day-of-week byte
            // followed by its time.
            List<byte> data = new List<byte>() { slotNumber, (byte)slot.FromDayOfWeek };
            AddDateTime(data, slot.FromTime);
            data.Add((byte)slot.ToDayOfWeek);
            AddDateTime(data, slot.ToTime);
            return Command(SET_KEY_ADVANCED_SCHEDULE_SLOT, deliveryTime, messageNumber, data.ToArray());
        }

        public static byte[] GenerateAddCylToLOALCommand(DateTime deliveryTime, ProtectedBytes electronicKeySecret, int messageNumber, int cylinderGroup, int cylinderUID, ProtectedBytes systemSecret)
        {
            List<byte> data = new List<byte>();
            // Group and UID are cast to ushort, so only their low 16 bits survive: a UID of 70000
            // is sent as 4464.
            data.AddRange(BitConverter.GetBytes((ushort)cylinderGroup));
            data.AddRange(BitConverter.GetBytes((ushort)cylinderUID));
            return Command(ADD_CYLINDER_TO_LOAL, deliveryTime, messageNumber, data.ToArray());
        }

        public static byte[] GenerateDeleteLOALCommand(DateTime deliveryTime, ProtectedBytes electronicKeySecret, int messageNumber)
        {
            return Command(DELETE_LOAL, deliveryTime, messageNumber);
        }

        public static byte[] GenerateReadAuditTrailCommand(DateTime deliveryTime, ProtectedBytes electronicKeySecret, int messageNumber, int numberOfLastEvents)
        {
            // The event count is cast to ushort and sent as two bytes, so 65536 would go out as 0.
            return Command(READ_AUDIT_TRAIL, deliveryTime, messageNumber, BitConverter.GetBytes((ushort)numberOfLastEvents));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Lays out the code at offset 0 and the message number at offsets 1 and 2, then the
        /// delivery date and time, then data, which is empty when a caller passes none.
        /// </summary>
        private static byte[] Command(byte code, DateTime deliveryTime, int messageNumber, params byte[] data)
        {
            List<byte> command = new List<byte>() { code };
            // The cast keeps the low 16 bits, so message number 65537 is sent as 1.
            command.AddRange(BitConverter.GetBytes((ushort)messageNumber));
            AddDateTime(command, deliveryTime);
            command.AddRange(data);
            return command.ToArray();
        }

        /// <summary>
        /// Four bytes: the CLIQ date and time words; zeros when there is no value.
        /// </summary>
        private static void AddDateTime(List<byte> data, DateTime? dateTime)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            // The date word is written before the time word, each through BitConverter, so their
            // byte order follows the machine's.
            data.AddRange(BitConverter.GetBytes(dateTime.HasValue ? cliqDateTime.GetCLIQDate(dateTime.Value) : (ushort)0));
            data.AddRange(BitConverter.GetBytes(dateTime.HasValue ? cliqDateTime.GetCLIQTime(dateTime.Value) : (ushort)0));
        }

        #endregion
    }
}

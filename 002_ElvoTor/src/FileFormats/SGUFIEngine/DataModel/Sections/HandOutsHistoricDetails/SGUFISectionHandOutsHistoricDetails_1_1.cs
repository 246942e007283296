/*
 * Reads one historic hand-out detail: a hand-out id, a key type and a key PID, then old out and in
 * values. The times are kept as strings, and only the in date is a DateTime.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails
{
    /// <summary>
    /// Handles historic hand-out detail sections tagged version 1.1.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.HandOutsHistoricDetails, 1, 1)]
    public class SGUFISectionHandOutsHistoricDetails_1_1 : SGUFISectionBase
    {
        #region Public properties
        public Int32 IDHandOut { get; set; }
        public Int16 TypeKey { get; set; }
        public Int32 PIDKey { get; set; }
        public String OldOutTime { get; set; }
        public DateTime OldInDate { get; set; }
        public String OldInTime { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            IDHandOut = reader.ReadInteger();
            TypeKey = reader.ReadShort();
            PIDKey = reader.ReadInteger();
            // The out time is a string with no out date beside it. The layout is read as it
            // stands, and nothing here parses it into a DateTime.
            OldOutTime = reader.ReadString();
            OldInDate = reader.ReadDateTime();
            OldInTime = reader.ReadString();
        }
    }
}

/*
 * Reads one previous task list record. It holds a PID, a key type, three integer references named
 * PIDKey, PIDCKey and PIDCyl, an Int16 side, an integer EndX and the date-time DTSnd.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList
{
    /// <summary>
    /// Handles previous task list sections tagged version 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.PrevTaskList, 1, 0)]
    public class SGUFISectionPrevTaskList_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        public Int16 TypeKey { get; set; }
        public Int32 PIDKey { get; set; }
        public Int32 PIDCKey { get; set; }
        public Int32 PIDCyl { get; set; }
        public Int16 Side { get; set; }
        public Int32 EndX { get; set; }
        public DateTime DTSnd { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            PID = reader.ReadInteger();
            // TypeKey and Side are the only Int16 fields; apart from the closing date-time, the
            // others are Int32.
            TypeKey = reader.ReadShort();
            PIDKey = reader.ReadInteger();
            PIDCKey = reader.ReadInteger();
            PIDCyl = reader.ReadInteger();
            Side = reader.ReadShort();
            EndX = reader.ReadInteger();
            // DTSnd is the last field, and no version check follows, so a record read here always
            // fills all eight values.
            DTSnd = reader.ReadDateTime();
        }
    }
}

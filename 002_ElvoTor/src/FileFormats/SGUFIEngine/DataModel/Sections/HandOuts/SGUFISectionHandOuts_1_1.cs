/*
 * Reads one hand-out record after the common base fields: two integer ids, an Int16 key type, a
 * key PID, and two date-times named out and in.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts
{
    /// <summary>
    /// Handles hand-out sections tagged version 1.1.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.HandOuts, 1, 1)]
    public class SGUFISectionHandOuts_1_1 : SGUFISectionBase
    {
        #region Public properties
        public Int32 IDHandOut { get; set; }
        public Int32 IDPerson { get; set; }
        public Int16 TypeKey { get; set; }
        public Int32 PIDKey { get; set; }
        public DateTime OutDateTime { get; set; }
        public DateTime InDateTime { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            IDHandOut = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
            TypeKey = reader.ReadShort();
            PIDKey = reader.ReadInteger();
            // Out is read before in. Both come from ReadDateTime, so any rule for unset dates
            // belongs to that method and not to this class.
            OutDateTime = reader.ReadDateTime();
            InDateTime = reader.ReadDateTime();
        }
    }
}

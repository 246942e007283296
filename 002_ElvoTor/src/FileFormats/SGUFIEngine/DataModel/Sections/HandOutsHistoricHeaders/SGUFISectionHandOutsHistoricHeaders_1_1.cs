/*
 * Reads one historic hand-out header after the common base fields: a hand-out id, a person id, a
 * date-time and free-text notes.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricHeaders
{
    /// <summary>
    /// Handles historic hand-out header sections tagged version 1.1.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.HandOutsHistoricHeaders, 1, 1)]
    public class SGUFISectionHandOutsHistoricHeaders_1_1 : SGUFISectionBase
    {
        #region Public properties
        public Int32 IDHandOut { get; set; }
        public Int32 IDPerson { get; set; }
        public DateTime RealDateTime { get; set; }
        public String Notes { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // This header and the historic detail records both read an IDHandOut first, and it is
            // the only field the two share.
            IDHandOut = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
            RealDateTime = reader.ReadDateTime();
            // Notes is the final field, so this string ends the record.
            Notes = reader.ReadString();
        }
    }
}

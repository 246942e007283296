/*
 * Reads one system record, holding the system number as a string. When a file has several,
 * SGUFIFileReader keeps the first as the file's system.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems
{
    /// <summary>
    /// The system of the file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.System, 1, 0)]
    public class SGUFISectionSystem_1_0 : SGUFISectionBase
    {
        #region Public properties
        public String SystemNr { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // SystemNr is read as a string, so no number parsing happens here.
            SystemNr = reader.ReadString();
        }
    }
}

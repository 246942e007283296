/*
 * Reads the single integer DatabaseEncryption after the common base fields. SGUFIFileReader keeps
 * only the last such record of a file.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems
{
    /// <summary>
    /// CLIQ settings of the system of the file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.SystemCLIQInfo, 1, 0)]
    public class SGUFISectionSystemCLIQInfo_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 DatabaseEncryption { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The integer is stored exactly as read, and nothing here interprets its value.
            DatabaseEncryption = reader.ReadInteger();
        }
    }
}

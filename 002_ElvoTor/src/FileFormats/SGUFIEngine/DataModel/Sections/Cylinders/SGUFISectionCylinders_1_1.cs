/*
 * Reads the version 1.1 layout of the cylinders section, which extends the 1.0 layout with two
 * integer firmware PID values. Read first lets the base class consume the 1.0 fields, then reads
 * the two extra integers only when CanReadMoreFields accepts version 1.1.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 1)]
    public class SGUFISectionCylinders_1_1 : SGUFISectionCylinders_1_0
    {
        #region Fields
        private Int32 _pidFirmwareA;
        private Int32 _pidFirmwareB;
        #endregion

        public SGUFISectionCylinders_1_1()
            : base()
        {

        }
        #region Public properties
        public Int32 PIDFirmwareA
        {
            get => _pidFirmwareA;
            set => _pidFirmwareA = value;
        }
        public Int32 PIDFirmwareB
        {
            get => _pidFirmwareB;
            set => _pidFirmwareB = value;
        }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base fields come first in the stream, so they must be read before the 1.1
            // integers.
            base.Read(reader, version);

            // When this check fails, both PID properties keep their default of zero.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
            {
                return;
            }

            // A is read before B, which must match the order in the stream.
            PIDFirmwareA = reader.ReadInteger();
            PIDFirmwareB = reader.ReadInteger();
        }
    }
}

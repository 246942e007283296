/*
 * Reads one cylinder record in the 1.20 layout. The fields of the 1.1 layout come first, and then,
 * only when the stream carries them, three flags and six integers follow.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    /// <summary>
    /// Handles cylinder sections tagged version 1.20.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 20)]
    public class SGUFISectionCylinders_1_20 : SGUFISectionCylinders_1_1
    {
        #region Public properties
        public Boolean ASIC2 { get; set; }
        public Boolean FuturePlanned { get; set; }
        public Boolean GroupSIDWrong { get; set; }
        public Int32 PIDFirmwareAHW { get; set; }
        public Int32 PIDFirmwareBHW { get; set; }
        public Int32 PIDElecProductA { get; set; }
        public Int32 PIDElecProductB { get; set; }
        public Int32 PIDElecProductAHW { get; set; }
        public Int32 PIDElecProductBHW { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The check is given 1.20, the layout these extra fields belong to, and not the
            // section's own version. When it fails, the record ends after the 1.1 fields, the
            // flags stay false and the integers stay 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 20)))
            {
                return;
            }

            // The stream holds these nine values in exactly this order, so reordering the lines
            // would misread every later field and record.
            ASIC2 = reader.ReadBoolean();
            FuturePlanned = reader.ReadBoolean();
            GroupSIDWrong = reader.ReadBoolean();
            PIDFirmwareAHW = reader.ReadInteger();
            PIDFirmwareBHW = reader.ReadInteger();
            PIDElecProductA = reader.ReadInteger();
            PIDElecProductB = reader.ReadInteger();
            PIDElecProductAHW = reader.ReadInteger();
            PIDElecProductBHW = reader.ReadInteger();
        }
    }
}

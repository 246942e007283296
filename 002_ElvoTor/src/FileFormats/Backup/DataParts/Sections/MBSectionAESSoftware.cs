/*
 * Copies a system's software information into this record for a backup, and on restore has the
 * transceiver create it again for a target system. GetData fills the record from the ICLIQAPI
 * service, which is looked up when the call runs. SaveData turns the hex KPWD text back into bytes
 * and wraps them in ProtectedBytes before the create call.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Backup record for a system's software key settings; the KPWD bytes are carried as
    /// hexadecimal text. A system without them keeps the empty record, which restores none.
    /// </summary>
    public class MBSectionAESSoftware : MBDataPart
    {
        public MBSectionAESSoftware()
        {
            IDSystem = 0;
            AACode = 0;
            KPWD = "";
            SwFCode = 0;
        }

        public int IDSystem { get; set; }
        public byte AACode { get; set; }
        public string KPWD { get; set; }
        public byte SwFCode { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            CLIQAPISoftwareInformation cliqAPISoftwareInformation = ServiceLocator.Current.GetService<CLIQApi.Interfaces.ICLIQAPI>().Software.GetSoftwareInformation(idSystem);
            if (cliqAPISoftwareInformation == null)
            {
                return;
            }

            IDSystem = cliqAPISoftwareInformation.IDSystem;
            // The company and F code enum values are kept as single bytes, and SaveData casts them
            // back to the same enum types.
            AACode = (byte)cliqAPISoftwareInformation.AACompany;
            KPWD = HexadecimalUtils.ByteArrayToHexadecimal(cliqAPISoftwareInformation.KPWD.GetData());
            SwFCode = (byte)cliqAPISoftwareInformation.SwFCode;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            if (IDSystem == 0)
            {
                return;
            }

            byte[] kpwdData = HexadecimalUtils.HexadecimalToByteArray(KPWD);

            // The target system comes from the idSystem argument, not from the stored IDSystem, so
            // a record can be restored into a system with another id; the stored IDSystem only
            // decides whether anything is restored.
            ServiceLocator.Current.GetService<Transceivers.Interfaces.ICLIQAPITransceiver>().CreateSoftwareInformation(idSystem, (CLIQAPIAACompany)AACode, (CLIQAPIFCode)SwFCode, new ProtectedBytes(kpwdData));
        }
    }
}

/*
 * Copies one system's record between the API and the backup file. MKS is kept as hexadecimal of
 * its UTF-8 bytes, Kdm and Kdes as hexadecimal of their protected bytes, and the company and
 * system type as plain numbers. GetData reads through ICLIQAPI and SaveData writes through the
 * transceiver, both taken from the service locator. IDSystem also shows whether anything was read:
 * it stays 0 when no record exists, and SaveData then returns early.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionAESSystem : MBDataPart
    {
        #region Constructors

        public MBSectionAESSystem()
        {
            IDSystem = 0;
            AACode = 0;
            MKS = "";
            Type = 0;
            Kdm = "";
            Kdes = "";
        }

        #endregion Constructors

        #region Public Properties

        public int IDSystem { get; set; }

        public byte AACode { get; set; }

        public string MKS { get; set; }

        public int Type { get; set; }

        public string Kdm { get; set; }

        public string Kdes { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Reads the system record for idSystem and converts every binary or enum field into a
        /// serializable form; a system without one keeps the empty defaults.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var systemDataService = Utils.DependencyInjection.ServiceLocator.Current.GetService<CLIQApi.Interfaces.ICLIQAPI>();
            var systemInformation = systemDataService.Systems.GetSystemInformation(idSystem);
            if (systemInformation == null)
            {
                return;
            }

            IDSystem = systemInformation.IDSystem;
            AACode = (byte)systemInformation.AACompany;
            // Encoding to UTF-8 and then to hexadecimal means the stored value holds only
            // hexadecimal digits, whatever characters MKS contains. SaveData undoes the two steps
            // in reverse order.
            var mksBuffer = System.Text.Encoding.UTF8.GetBytes(systemInformation.MKS);
            MKS = HexadecimalUtils.ByteArrayToHexadecimal(mksBuffer);
            Type = (int)systemInformation.SystemType;
            Kdm = HexadecimalUtils.ByteArrayToHexadecimal(systemInformation.Kdm.GetData());
            Kdes = HexadecimalUtils.ByteArrayToHexadecimal(systemInformation.Kdes.GetData());
        }

        /// <summary>
        /// Restores the system record under idSystem, not the IDSystem stored in the file; an
        /// empty section restores none.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            if (IDSystem == 0)
            {
                return;
            }

            var systemTransceiver = Utils.DependencyInjection.ServiceLocator.Current.GetService<Transceivers.Interfaces.ICLIQAPITransceiver>();
            var mksBuffer = HexadecimalUtils.HexadecimalToByteArray(MKS);
            // From this line on, the MKS property holds the decoded text instead of hexadecimal.
            MKS = System.Text.Encoding.UTF8.GetString(mksBuffer);
            var kdmProtectedBytes = new Utils.Security.ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(Kdm));
            var kdesProtectedBytes = new Utils.Security.ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(Kdes));
            // AACode and Type are cast back to the same enum types they were converted from in
            // GetData.
            systemTransceiver.CreateSystemInformation(idSystem, (ElvoTor.CLIQApi.Types.CLIQAPIAACompany)AACode, MKS, (CLIQApi.Types.CLIQAPISystemType)Type, kdmProtectedBytes, kdesProtectedBytes);
        }

        #endregion Public Methods
    }
}

/*
 * Copies one group record between the API's group object and a form the backup file can hold,
 * turning its SID and KGR byte values into hexadecimal strings. GetData fills the properties from
 * a group read from the API. SaveData decodes the strings again, wraps each non-empty result in
 * ProtectedBytes and creates the group through the transceiver taken from the service locator.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionAESGroup : MBDataPart
    {
        #region Constructors

        public MBSectionAESGroup()
        {
            IDSystem = 0;
            FCode = 0;
            GR = 0;
            SID = "";
            KGR = "";
        }

        #endregion Constructors

        #region Public Properties

        public int IDSystem { get; set; }

        public byte FCode { get; set; }

        public int GR { get; set; }

        public string SID { get; set; }

        public string KGR { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void GetData(MBContext context, CLIQApi.Parts.DataModel.Entities.CLIQAPIGroupInformation group)
        {
            IDSystem = group.IDSystem;
            FCode = (byte)group.FCode;
            GR = group.Group;
            // A null SID or KGR on the source is skipped, which leaves the empty string set by the
            // constructor.
            if (group.SID != null)
            {
                SID = HexadecimalUtils.ByteArrayToHexadecimal(group.SID.GetData());
            }
            if (group.KGR != null)
            {
                KGR = HexadecimalUtils.ByteArrayToHexadecimal(group.KGR.GetData());
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var cliqapiTransceiver = Utils.DependencyInjection.ServiceLocator.Current.GetService<Transceivers.Interfaces.ICLIQAPITransceiver>();
            var sidBytes = HexadecimalUtils.HexadecimalToByteArray(SID);
            // When the decoded array has zero length, CreateGroup receives null rather than an
            // empty ProtectedBytes.
            if (sidBytes.Length == 0)
            {
                sidBytes = null;
            }
            var kgrBytes = HexadecimalUtils.HexadecimalToByteArray(KGR);
            if (kgrBytes.Length == 0)
            {
                kgrBytes = null;
            }
            Utils.Security.ProtectedBytes sidProtectedBytes = null;
            if (sidBytes != null)
            {
                sidProtectedBytes = new Utils.Security.ProtectedBytes(sidBytes);
            }
            Utils.Security.ProtectedBytes kgrProtectedBytes = null;
            if (kgrBytes != null)
            {
                kgrProtectedBytes = new Utils.Security.ProtectedBytes(kgrBytes);
            }
            // The group is created under the idSystem argument; the IDSystem property read from
            // the file is not used here.
            cliqapiTransceiver.CreateGroup(idSystem, (ElvoTor.CLIQApi.Types.CLIQAPIFCode)FCode, GR, sidProtectedBytes, kgrProtectedBytes);
        }

        #endregion Public Methods
    }
}

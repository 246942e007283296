/*
 * Plain data holder for one available wall PD, pairing AACode and FCode enums with an MKS string
 * and integer GR and UID values; it only stores them.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;

namespace ElvoTor.RemoteController.DataModel
{
    public class AvailableWallPD
    {
        /// <summary>
        /// Defaults leave both codes at None and MKS empty rather than null.
        /// </summary>
        public AvailableWallPD()
        {
            AACode = CLIQAACode.None;
            MKS = "";
            FCode = CLIQAPIFCode.None;
            GR = 0;
            UID = 0;
        }

        public AvailableWallPD(CLIQAACode aaCode, string mks, CLIQAPIFCode fCode, int gr, int uid)
        {
            AACode = aaCode;
            MKS = mks;
            FCode = fCode;
            GR = gr;
            UID = uid;
        }


        public CLIQAACode AACode { get; set; }
        public string MKS { get; set; }
        public CLIQAPIFCode FCode { get; set; }
        public int GR { get; set; }
        public int UID { get; set; }
    }
}

/*
 * Holds settable values with no logic; its constructor starts every number at zero and each string
 * empty rather than null, so all six can be read before they are set.
 */
namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// New parameters for one wall PD, sent to the controller.
    /// </summary>
    public class WallPDUpdateParamsInformation
    {
        public WallPDUpdateParamsInformation()
        {
            AACode = 0;
            MKS = "";
            FCode = 0;
            Group = 0;
            UID = 0;
            UpdateParameters = "";
        }

        /// <summary>
        /// AACode and FCode are bytes, so they hold only 0 to 255, unlike the int Group and UID.
        /// </summary>
        public byte AACode { get; set; }
        public string MKS { get; set; }
        public byte FCode { get; set; }
        public int Group { get; set; }
        public int UID { get; set; }
        public string UpdateParameters { get; set; }
    }
}

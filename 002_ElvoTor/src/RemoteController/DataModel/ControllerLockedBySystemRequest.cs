/*
 * Request payload carrying a byte AA code and an MKS string.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class ControllerLockedBySystemRequest
    {
        public ControllerLockedBySystemRequest()
        {
            // The default keeps MKS empty, not null, and the code at zero.
            AACode = 0;
            MKS = "";
        }

        public ControllerLockedBySystemRequest(byte aaCode, string mks)
        {
            AACode = aaCode;
            MKS = mks;
        }


        public byte AACode { get; set; }
        public string MKS { get; set; }

    }
}

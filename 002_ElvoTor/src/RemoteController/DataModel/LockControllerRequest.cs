/*
 * Request payload to lock a controller, carrying a byte AA code and an MKS string; both default to
 * zero and empty.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class LockControllerRequest
    {
        public LockControllerRequest()
        {
            AACode = 0;
            MKS = "";
        }

        public LockControllerRequest(byte aaCode, string mks)
        {
            AACode = aaCode;
            MKS = mks;
        }


        public byte AACode { get; set; }
        public string MKS { get; set; }

    }
}

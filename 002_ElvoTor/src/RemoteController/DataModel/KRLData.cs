/*
 * Groups a KRL header and body as raw bytes with a list of KRLKey entries; all three start as
 * empty arrays.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class KRLData
    {
        public KRLData()
        {
                KRLHeader = new byte[0];
                KRLBody = new byte[0];
                KRLKeys = new KRLKey[0];
            }

        public byte[] KRLHeader { get; set; }

        public byte[] KRLBody { get; set; }

        public KRLKey[] KRLKeys { get; set; }
    }
}

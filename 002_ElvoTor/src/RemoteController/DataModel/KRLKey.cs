/*
 * Describes one entry of a KRLData key list by FCode, GR and UID, plus a DisableCommand string
 * that starts empty.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class KRLKey
    {
        public KRLKey()
        {
                FCode = 0;
                GR = 0;
                UID = 0;
                DisableCommand = "";
            }

        public byte FCode { get; set; }

        public int GR { get; set; }

        public int UID { get; set; }

        public string DisableCommand { get; set; }
    }
}

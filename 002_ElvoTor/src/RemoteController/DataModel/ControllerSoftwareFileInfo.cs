/*
 * Describes one controller software file by name, content, original size and hash.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class ControllerSoftwareFileInfo
    {
        public ControllerSoftwareFileInfo()
        {
            Filename = "";
            Content = "";
            // Nothing here ties OriginalSize to Content's length, and FileHash starts as an empty
            // array, not null.
            OriginalSize = 0;
            FileHash = new byte[0];
        }

        public string Filename { get; set; }
        public string Content { get; set; }
        public int OriginalSize { get; set; }
        public byte[] FileHash { get; set; }
    }
}

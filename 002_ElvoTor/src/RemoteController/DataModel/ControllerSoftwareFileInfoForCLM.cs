namespace ElvoTor.RemoteController.DataModel
{
    // Information about Controller Software installer file and the filename it must be saved with
    public class ControllerSoftwareFileInfoForCLM
    {
        /// <summary>
        /// Empty filename and content mean no installer file is attached.
        /// </summary>
        public ControllerSoftwareFileInfoForCLM()
        {
                Filename = "";
                FileContent = "";
            }

        public string Filename { get; set; }

        /// <summary>
        /// File content is carried as a string, not as raw bytes.
        /// </summary>
        public string FileContent { get; set; }
    }
}

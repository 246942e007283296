namespace WPFInstaller.Parameters
{
    using ElvoTor.Managers.Parameters.DataModel;

    /// <summary>
    /// Carries the installation folder chosen by the user back to the installer manager.
    /// </summary>
    public class SelectedPathResultParameter : ParameterBase
    {
        public SelectedPathResultParameter(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

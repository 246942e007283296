namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Local PD actions.
    /// </summary>
    public interface ILocalPDActions
    {
        /// <summary>
        /// Returns true once the local programming device answers; silent mode never shows a dialog
        /// and gives up after one autodetection attempt.
        /// </summary>
        bool SetupLocalPDComunication(bool silentMode = false);
    }
}

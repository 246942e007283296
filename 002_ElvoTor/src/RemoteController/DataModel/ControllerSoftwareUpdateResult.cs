/*
 * Returned by UpdateControllerSoftwareIfNeeded and UpdateControllerAptPackIfNeeded; None is the
 * default value.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public enum ControllerSoftwareUpdateResult
    {
        None,
        NotNeeded, 
        Done, 
        Error
    }
}

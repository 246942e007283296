/*
 * Wraps one ControllerSoftwareUpdateResult, such as the Done, NotNeeded or Error value returned by
 * the update methods of RemoteControllerClient, so a view can pass it back.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.RemoteController.DataModel;

namespace ElvoTor.Parameters.Remote
{
    /// <summary>
    /// Result of uploading software to a controller.
    /// </summary>
    public class UpdateControllerSoftwareResultParameter : ParameterBase
    {
        public UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult result)
        {
            Result = result;
        }

        public ControllerSoftwareUpdateResult Result { get; private set; }
    }
}

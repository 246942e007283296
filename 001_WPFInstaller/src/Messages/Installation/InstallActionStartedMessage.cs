namespace WPFInstaller.Messages.Installation
{
    using ElvoTor.Managers.Messages.DataModel;
    using WPFInstaller.Types;

    /// <summary>
    /// Sent when the installer manager starts an installation step.
    /// </summary>
    public class InstallActionStartedMessage : MessageBase
    {
        public InstallActionStartedMessage(InstallStepType action)
        {
            Action = action;
        }

        public InstallStepType Action { get; private set; }
    }
}

/*
 * Shows the current system on its card, with the shared close command. System is read once in
 * DeferredConstructor and set without raising Changed, so a later change of the current system
 * does not appear here.
 */
namespace ElvoTor.ViewModels.Views.Systems
{
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the card of the current system.
    /// </summary>
    public class ViewModelSystemCard : ViewModelBase
    {
        #region Public Properties
        public SystemData System { get; private set; }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            CloseVisible = true;
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            System = ProgramContext.Current.System.CurrentSystem;
        }
        #endregion
    }
}

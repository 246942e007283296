/*
 * Shows a key line taken from the ShowCardParameter when the view is set up, with a close button
 * and no save command.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of the key line of the ShowCardParameter.
    /// </summary>
    public class ViewModelKeyLineCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The as cast leaves KeyLine null when the element is of another type.
            KeyLine = ParameterManager.GetParameter<ShowCardParameter>().Element as KeyLine;

            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public KeyLine KeyLine { get; private set; }
        #endregion
    }
}

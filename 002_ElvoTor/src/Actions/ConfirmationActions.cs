/*
 * Puts the word to confirm in the shared parameter store, opens the confirmation dialog, then
 * reads the dialog's answer back from that same store.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.General;
using ElvoTor.Types.Confirmation;
using ElvoTor.Views.General;

namespace ElvoTor.Actions
{
    public class ConfirmationActions : ActionsBase, IConfirmationActions
    {
        public ConfirmationActions() { }

        public ConfirmationResultType ShowConfirmationWord(string word)
        {
            ParameterManager.AddParameter(new ConfirmationWordParameter(word));

            // The result is read only after this call returns, so the dialog must have stored it
            // by then.
            ViewManager.ShowViewDialog<ViewConfirmationWord>(ViewModels.Views.General.ViewModelConfirmationWord.VIEW_ID);

            if (ParameterManager.ExistsParameter<ConfirmationWordResultParameter>())
            {
                return ParameterManager.GetParameter<ConfirmationWordResultParameter>().ConfirmationResultType;
            }

            // A missing result parameter counts as a cancel.
            return ConfirmationResultType.Canceled;
        }
    }
}

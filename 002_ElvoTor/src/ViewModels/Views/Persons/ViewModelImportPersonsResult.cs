/*
 * Shows the result of a person import. The ImportPersonsResultParameter itself is exposed as
 * Result for the view to bind its counts, and the view offers only a close button.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Shows the counts of an import of persons given in ImportPersonsResultParameter.
    /// </summary>
    public class ViewModelImportPersonsResult : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Result stays null when no such parameter exists, because the parameter object is
            // bound directly and not copied into fields.
            if (ParameterManager.ExistsParameter<ImportPersonsResultParameter>())
            {
                Result = ParameterManager.GetParameter<ImportPersonsResultParameter>();
            }

            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ImportPersonsResultParameter Result { get; private set; }
        #endregion
    }
}

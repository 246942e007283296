/*
 * Creates one mechanical key. A new MechanicalKey of the current system is bound to the view and
 * may be pre-filled with a key line from SetupNewMechanicalKeyParameter. Save passes it to
 * CreateMechanicalKey and closes the view.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of a new mechanical key of the key line given in SetupNewMechanicalKeyParameter,
    /// created through the mechanical key actions on save.
    /// </summary>
    public class ViewModelNewMechanicalKeyCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            MechanicalKey = new MechanicalKey() { IDSystem = ProgramContext.Current.System.CurrentSystem.ID };

            // The parameter is optional. Without it, the key line comes only from what the view
            // sets on MechanicalKey.
            if (ParameterManager.ExistsParameter<SetupNewMechanicalKeyParameter>())
            {
                MechanicalKey.IDKeyLine = ParameterManager.GetParameter<SetupNewMechanicalKeyParameter>().IDKeyLine;
            }

            // An IDKeyLine of 0 counts as no key line chosen. Save also needs a non-blank name.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => MechanicalKey.IDKeyLine != 0 && !string.IsNullOrWhiteSpace(MechanicalKey.Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public MechanicalKey MechanicalKey { get; private set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            // The object the view edited is the very one that is created.
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().CreateMechanicalKey(MechanicalKey);
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}

/*
 * Copies the C-Key's name, marking and notes into plain bound properties when the card opens. On
 * save it writes them back onto the same C-Key object, passes that object to the C-Keys service
 * and closes. Until save, the edits live only in the properties.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.CKeys
{
    /// <summary>
    /// Card of the C-Key of the ShowCardParameter: its type, status and identity are shown, its
    /// name, marking and notes are edited and saved through the C-Keys service.
    /// </summary>
    public class ViewModelCKeyCard : ViewModelBase
    {
        #region Fields
        private CKey _cKey;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Precondition: the parameter's element is a CKey.
            _cKey = ParameterManager.GetParameter<ShowCardParameter>().Element as CKey;

            Name = _cKey.Name;
            Marking = _cKey.Marking;
            Notes = _cKey.Notes;

            // Save needs a name with at least one non-blank character. The marking and notes may
            // be empty.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public CKey CKey
        {
            get { return _cKey; }
        }

        public string Name { get; set; }

        public string Marking { get; set; }

        public string Notes { get; set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            _cKey.Name = Name;
            _cKey.Marking = Marking;
            _cKey.Notes = Notes;

            // The service receives the same C-Key instance the card was given, now holding the
            // edited values.
            ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey(_cKey);

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}

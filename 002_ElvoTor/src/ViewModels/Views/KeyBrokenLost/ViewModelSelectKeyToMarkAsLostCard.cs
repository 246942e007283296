/*
 * Lets the user pick one key from a keys-in-possession list fragment for the person or user shown
 * on a card, so that key can be marked as lost. It reads the card's ShowCardParameter, keeps the
 * shown entity as the original along with a clone, and embeds a FragmentKeysInPossessionList whose
 * view model holds the list selection. The select command is enabled only while that fragment has
 * a selected item. Executing it stores the item as a SelectedKeyToMarkAsLostParameter and closes
 * the view, and a second command opens the fragment's column selection.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Fragments.Keys;
using ElvoTor.Managers.Reports;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Keys;
using ElvoTor.ViewModels.Views.KeyBrokenLost;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelSelectKeyToMarkAsLostCard : ViewModelBase
    {
        #region Variables

        private FragmentKeysInPossessionList _FragmentKeys;
        /// <summary>
        /// The Original properties keep the entity taken from the card parameter, while Person and
        /// User hold clones made by CloneEntity; none of these setters raises a change
        /// notification.
        /// </summary>
        private DataModel.Person _Person;
        private DataModel.Person _OriginalPerson;
        private DataModel.User _User;
        private DataModel.User _OriginalUser;

        #endregion

        #region Constructors

        public ViewModelSelectKeyToMarkAsLostCard()
                : base()
        {
        }

        #endregion

        #region Overrides

        public override void DeferredConstructor()
        {
            AssignCommands();
            LoadInitParameters();
            SetViewImages();
        }

        public override void Dispose()
        {
        }

        #endregion

        #region Properties

        public DataModel.Person Person
        {
            get
            {
                return _Person;
            }
            set
            {
                _Person = value;
            }
        }

        public DataModel.Person OriginalPerson
        {
            get
            {
                return _OriginalPerson;
            }
            set
            {
                _OriginalPerson = value;
            }
        }

        public DataModel.User User
        {
            get
            {
                return _User;
            }
            set
            {
                _User = value;
            }
        }

        public DataModel.User OriginalUser
        {
            get
            {
                return _OriginalUser;
            }
            set
            {
                _OriginalUser = value;
            }
        }

        public FragmentKeysInPossessionList FragmentKeys
        {
            get
            {
                if (_FragmentKeys == null)
                {
                    // Created on first access; this view model's commands reach the list state
                    // through the fragment's DataContext, cast to
                    // ViewModelFragmentKeysInPossessionList.
                    _FragmentKeys = new FragmentKeysInPossessionList(KeysInPossessionListFragmentIDs.Keys);
                }

                return _FragmentKeys;
            }
        }

        #endregion

        #region Load init parameters

        private void LoadInitParameters()
        {
            // The element is tested against Person and User separately; any other element type
            // leaves all four entity properties null.
            var parameter = ParameterManager.GetParameter<Parameters.Cards.ShowCardParameter>();

            if (parameter.Element is Person)
            {
                Person = (parameter.Element as Person).CloneEntity();
                OriginalPerson = (parameter.Element as Person);
            }

            if (parameter.Element is User)
            {
                User = (parameter.Element as User).CloneEntity();
                OriginalUser = (parameter.Element as User);
            }

            // The same parameter object is added back to the ParameterManager after it has been
            // read.
            ParameterManager.AddParameter(parameter);
        }

        #endregion

        #region Set images

        private void SetViewImages()
        {
            CloseVisible = true;
        }

        #endregion

        #region On events

        private void OnViewClosing()
        {
        }

        private void OnViewClosed()
        {
        }

        #endregion

        #region Commands

        public ICommand SelectKeyCommand { get; set; }
        public ICommand ListSettingsCommand { get; set; }

        #endregion

        #region Init commands

        private void AssignCommands()
        {
            // Used by the base close command; SelectKeyCommandExec closes through
            // ViewManager.CloseView instead.
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);

            SelectKeyCommand = new RelayCommand(SelectKeyCommandExec, SelectKeyCommandCanExec);
            ListSettingsCommand = new RelayCommand(ListSettingsCommandExec, null);
        }

        #endregion

        #region ListSettingsCommand command

        /// <summary>
        /// Forwards to the fragment's own column selection command, passing no parameter.
        /// </summary>
        private void ListSettingsCommandExec(object parameterCommand)
        {
            ((ViewModelFragmentKeysInPossessionList)(FragmentKeys.DataContext)).ShowSelectColumnsViewCommand.Execute(null); 
        }

        #endregion

        #region SelectKey command

        /// <summary>
        /// The selection lives in the fragment's view model, so the command is enabled only while
        /// that list has a selected item.
        /// </summary>
        private bool SelectKeyCommandCanExec(object parameterCommand)
        {
            if (((ViewModelFragmentKeysInPossessionList)(FragmentKeys.DataContext)).SelectedItem == null)
            {
                return false;
            }         

            return true;
        }

        private void SelectKeyCommandExec(object parameterCommand)
        {
            // Called before the fragment's selection is read.
            ForceToSaveFocusedElement();

            var vm = (ViewModelFragmentKeysInPossessionList)(FragmentKeys.DataContext);

            // The selected item from the fragment becomes the result, and then this view is closed
            // by its ViewID.
            ParameterManager.AddParameter(new SelectedKeyToMarkAsLostParameter(vm.SelectedItem));

            ViewManager.CloseView(ViewID);
        }

        #endregion
    }
}

/*
 * Drives the card of a person, the employee or visitor given by one of three parameters.
 * DeferredConstructor takes the person from the first parameter it finds, checking new employee,
 * then new visitor, then existing card. It copies that person into _person, which the view binds
 * to and edits. Saving first rejects a number that another person of the current system already
 * holds. It then either creates the copy as a new employee or visitor through the actions, or
 * writes it back onto the original and updates that through the services, and closes the view.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Card of an employee or a visitor: a new one (ShowNewEmployeeCardParameter,
    /// ShowNewVisitorCardParameter) is created through its actions, an existing one
    /// (ShowCardParameter) is edited on a copy and updated through its service on save.
    /// </summary>
    public class ViewModelPersonCard : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The person from the parameter. It stays null when no parameter was given, or when the
        /// ShowCardParameter element is not a Person, and then SaveCommand stays disabled.
        /// </summary>
        private Person _original;
        private readonly Person _person = new Person();
        /// <summary>
        /// Set only by the two new-card parameters. On save it chooses create over update.
        /// </summary>
        private bool _isNew;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewEmployeeCardParameter>())
            {
                _original = ParameterManager.GetParameter<ShowNewEmployeeCardParameter>().Employee;
                _isNew = true;
            }
            else if (ParameterManager.ExistsParameter<ShowNewVisitorCardParameter>())
            {
                _original = ParameterManager.GetParameter<ShowNewVisitorCardParameter>().Visitor;
                _isNew = true;
            }
            else if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                _original = ParameterManager.GetParameter<ShowCardParameter>().Element as Person;
            }

            if (_original != null)
            {
                // All edits go to the copy, so the original keeps its values until save writes
                // them back.
                _person.AssignEntity(_original);
            }

            SaveCommand = new RelayCommand(OnSaveCommand, parameter => _original != null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// The copy of the person that the card edits.
        /// </summary>
        public Person Person => _person;

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            // A null or empty number skips the check. The service also gets the copy's own ID
            // along with the system ID and the number.
            if (!string.IsNullOrEmpty(_person.Number) && ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, _person.Number, _person.ID))
            {
                MessageDialogManager.ShowInformation(LanguageManager["PERSON_NUMBER_ALREADY_EXISTS"]);
                return;
            }

            // The type is read from the edited copy. It decides which actions or service receive
            // the person.
            bool isVisitor = _person.Type == PersonType.Visitor;

            if (_isNew)
            {
                if (isVisitor)
                {
                    ServiceLocator.Current.GetService<IVisitorActions>().CreateVisitor(_person);
                }
                else
                {
                    ServiceLocator.Current.GetService<IEmployeeActions>().CreateEmployee(_person);
                }
            }
            else
            {
                // The edits are copied back onto the original object before the update, so the
                // object that came in with the parameter carries them too.
                _original.AssignEntity(_person);

                if (isVisitor)
                {
                    ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(_original);
                }
                else
                {
                    ServiceLocator.Current.GetService<IEmployeesService>().UpdateEmployee(_original);
                }
            }

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}

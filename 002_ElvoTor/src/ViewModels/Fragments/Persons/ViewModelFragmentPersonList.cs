/*
 * Shows the persons of the current system and runs jobs on the selected one. Refresh loads the
 * list and hands it to the search context; each search reloads the source from the service, its
 * result replaces DataItems, and a reset loads everything again. Commands are built once in
 * DeferredConstructor. The list reloads after imports and after jobs that change a person, and
 * employee or visitor creation messages also trigger a reload while the view model is subscribed.
 */
namespace ElvoTor.ViewModels.Fragments.Persons
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.Commands;
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.SubModel.Person;
    using ElvoTor.Messages.Employees;
    using ElvoTor.Messages.Visitors;
    using ElvoTor.Parameters.HandOutIn;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Search;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the person list fragment: the employees and visitors of the current system,
    /// searched with the fragment's search box, and the jobs of the selected person, run through
    /// the employee, visitor or person actions.
    /// </summary>
    public class ViewModelFragmentPersonList : ViewModelSearchable<Person>
    {
        #region Private Fields
        private ObservableCollection<Person> dataItems;

        private Person selectedItem;

        /// <summary>
        /// Resolved on first use through PersonsService and then kept for the life of the view
        /// model.
        /// </summary>
        private IPersonsService personsService;
        #endregion

        #region Constructor
        public ViewModelFragmentPersonList()
            : base(ColumnsSection.PersonsList)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The setter raises the change, so every assignment, filtered results included, updates
        /// the bound list.
        /// </summary>
        public ObservableCollection<Person> DataItems
        {
            get
            {
                return dataItems;
            }
            set
            {
                dataItems = value;
                Changed("DataItems");
            }
        }

        public Person SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                Changed("SelectedItem");
            }
        }

        /// <summary>
        /// The card and the context menu of a row, given the row's person.
        /// </summary>
        public ICommand ShowCardCommand { get; } = new ShowCardCommand();

        public ICommand ShowContextMenuCommand { get; } = new ShowContextCardCommand();

        public ICommand ShowNewEmployeeCommand { get; private set; }

        public ICommand ShowNewVisitorCommand { get; private set; }

        /// <summary>
        /// Jobs of the selected person; the list is reloaded after the first three.
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        public ICommand ActivateCommand { get; private set; }

        public ICommand DeactivateCommand { get; private set; }

        public ICommand ShowEventLogsCommand { get; private set; }

        public ICommand ShowKeyCylinderAccessReportCommand { get; private set; }

        public ICommand MarkKeyAsLostCommand { get; private set; }

        public ICommand HandInKeyCommand { get; private set; }

        public ICommand ImportPersonsCommand { get; private set; }

        public ICommand ExportTemplateCommand { get; private set; }
        #endregion

        #region Private Properties
        private IPersonsService PersonsService
        {
            get
            {
                if (personsService == null)
                {
                    personsService = ServiceLocator.Current.GetService<IPersonsService>();
                }

                return personsService;
            }
        }

        private IPersonActions PersonActions
        {
            get
            {
                // Unlike PersonsService, this is looked up again on every use.
                return ServiceLocator.Current.GetService<IPersonActions>();
            }
        }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            // Commands are built first and the list is loaded before subscribing, so creation
            // messages sent before the subscriptions exist are not received.
            CreateCommands();
            Refresh();
            MessageManager.Subscribe<VisitorCreatedMessage>(OnVisitorCreated, true);
            MessageManager.Subscribe<EmployeeCreatedMessage>(OnEmployeeCreated, true);
        }

        public override void Dispose()
        {
            // The subscriptions made in DeferredConstructor are removed before the base cleanup
            // runs.
            MessageManager.Unsubscribe<VisitorCreatedMessage>(OnVisitorCreated);
            MessageManager.Unsubscribe<EmployeeCreatedMessage>(OnEmployeeCreated);
            base.Dispose();
        }

        /// <summary>
        /// Reloads the persons of the current system.
        /// </summary>
        public override void Refresh()
        {
            // The system is read on each call, so a refresh follows a change of the current
            // system, and the same collection becomes the search source.
            DataItems = PersonsService.GetPersonsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            SearchContext.SetSourceData(DataItems);
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<Person> e)
        {
            // Each search filters freshly loaded persons rather than the list on screen, so an
            // earlier filter does not narrow the next one.
            e.SourceData = PersonsService.GetPersonsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }

        public override void OnSearchDone(SearchDoneEventArgs<Person> e)
        {
            DataItems = e.FilteredData;
        }

        public override void OnResetSearch()
        {
            Refresh();
        }
        #endregion

        #region Private Methods
        private void CreateCommands()
        {
            // The system ID is captured once here, so the report and lost-key commands keep using
            // the system that was current when they were built, while Refresh reads it anew each
            // time.
            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;

            ShowNewEmployeeCommand = new RelayCommand(p => ServiceLocator.Current.GetService<IEmployeeActions>().ShowNewCard());
            ShowNewVisitorCommand = new RelayCommand(p => ServiceLocator.Current.GetService<IVisitorActions>().ShowNewCard());
            DeleteCommand = PersonCommand(
                employee => ServiceLocator.Current.GetService<IEmployeeActions>().DeleteEmployee(employee),
                visitor => ServiceLocator.Current.GetService<IVisitorActions>().DeleteVisitor(visitor));
            ActivateCommand = PersonCommand(
                employee => ServiceLocator.Current.GetService<IEmployeeActions>().ActivateEmployee(employee),
                visitor => ServiceLocator.Current.GetService<IVisitorActions>().ActivateVisitor(visitor));
            DeactivateCommand = PersonCommand(
                employee => ServiceLocator.Current.GetService<IEmployeeActions>().DeactivateEmployee(employee),
                visitor => ServiceLocator.Current.GetService<IVisitorActions>().DeactivateVisitor(visitor));
            // These commands need a selected person and are disabled without one; SelectedItem is
            // read when a command runs, not when it is built.
            ShowEventLogsCommand = new RelayCommand(p => PersonActions.ShowEventLogsCard(SelectedItem), p => SelectedItem != null);
            ShowKeyCylinderAccessReportCommand = new RelayCommand(p => PersonActions.ShowKeyCylinderAccessReport(idSystem, SelectedItem.ID, SelectedItem), p => SelectedItem != null);
            MarkKeyAsLostCommand = new RelayCommand(p => PersonActions.MarkKeyAsLost(idSystem, SelectedItem.ID, 0), p => SelectedItem != null);
            HandInKeyCommand = new RelayCommand(p =>
            {
                // The parameter holding the person's ID and an empty list is added before the
                // hand-in list opens, so it is already in place when ShowSelectHandInKeyList runs.
                ParameterManager.AddParameter(new SetupHandInKeyListParameter(SelectedItem.ID, new List<object>()));
                ServiceLocator.Current.GetService<IHandInActions>().ShowSelectHandInKeyList();
            }, p => SelectedItem != null);
            // Importing reloads the list afterwards, while creating a new employee or visitor
            // relies on the creation messages for its reload.
            ImportPersonsCommand = new RelayCommand(p =>
            {
                PersonActions.ImportPersons();
                Refresh();
            });
            ExportTemplateCommand = new RelayCommand(p => PersonActions.ExportTemplate());
        }

        /// <summary>
        /// A job on the selected person through the actions of its kind; the list is reloaded
        /// after it.
        /// </summary>
        private ICommand PersonCommand(Action<Person> employeeJob, Action<Person> visitorJob)
        {
            return new RelayCommand(p =>
            {
                // Any person type other than Visitor goes to the employee job.
                if (SelectedItem.Type == PersonType.Visitor)
                    visitorJob(SelectedItem);
                else
                    employeeJob(SelectedItem);

                Refresh();
            }, p => SelectedItem != null);
        }

        /// <summary>
        /// A creation message reloads the whole list instead of inserting the new person.
        /// </summary>
        private void OnVisitorCreated(VisitorCreatedMessage message)
        {
            Refresh();
        }

        private void OnEmployeeCreated(EmployeeCreatedMessage message)
        {
            Refresh();
        }
        #endregion
    }
}

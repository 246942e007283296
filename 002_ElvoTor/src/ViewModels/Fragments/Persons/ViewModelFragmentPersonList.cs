namespace ElvoTor.ViewModels.Fragments.Persons
{
    using System.Collections.ObjectModel;
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.Messages.Visitors;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Search;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the person list fragment: the employees and visitors of the current system,
    /// searched with the fragment's search box.
    /// </summary>
    public class ViewModelFragmentPersonList : ViewModelSearchable<Person>
    {
        #region Private Fields
        private ObservableCollection<Person> dataItems;

        private Person selectedItem;

        private IPersonsService personsService;
        #endregion

        #region Constructor
        public ViewModelFragmentPersonList()
            : base(ColumnsSection.PersonsList)
        {
        }
        #endregion

        #region Public Properties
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
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            Refresh();
            MessageManager.Subscribe<VisitorCreatedMessage>(OnVisitorCreated, true);
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<VisitorCreatedMessage>(OnVisitorCreated);
            base.Dispose();
        }

        /// <summary>
        /// Reloads the persons of the current system.
        /// </summary>
        public override void Refresh()
        {
            DataItems = PersonsService.GetPersonsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            SearchContext.SetSourceData(DataItems);
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<Person> e)
        {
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
        private void OnVisitorCreated(VisitorCreatedMessage message)
        {
            Refresh();
        }
        #endregion
    }
}

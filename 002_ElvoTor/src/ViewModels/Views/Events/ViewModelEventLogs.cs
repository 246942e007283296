/*
 * Turns the element in ShowEventLogsParameter, which is a cylinder, an electronic key or a
 * mechanical key, into a system ID, an element type and an element ID. It then loads that
 * element's status-change events and access-change events from their two services. Each event
 * becomes a display row with localized texts and with names looked up through the persons, key,
 * user and element services. Both lists are built once, in DeferredConstructor, and are not
 * reloaded afterwards. The print commands pass the rows already built, together with the element,
 * to the report manager's report for that element type.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Events;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Events;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Events
{
    /// <summary>
    /// Event logs of the cylinder, electronic key or mechanical key of the ShowEventLogsParameter:
    /// its status changes and its access changes, each list printable.
    /// </summary>
    public class ViewModelEventLogs : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Kept so the print commands can choose the report by the element's runtime type.
        /// </summary>
        private object _element;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The parameter is read without an existence check, unlike other views that test for
            // it first.
            _element = ParameterManager.GetParameter<ShowEventLogsParameter>().Element;

            // An element of any other type yields system 0, element 0 and EventElementType.None,
            // and these values are passed to both services unchanged.
            GetElementIDs(out int idSystem, out EventElementType elementType, out int idElement);
            StatusItems = new ObservableCollection<ViewEventStatusChangeItem>();
            foreach (EventStatusChangeInformation statusEvent in ServiceLocator.Current.GetService<IEventsStatusChangeService>().GetEventsByElement(idSystem, elementType, idElement))
            {
                // The stored status number is read as a CylinderStatus for cylinders and as a
                // KeyStatus for both kinds of key. Its enum name is then used as the language key.
                StatusItems.Add(new ViewEventStatusChangeItem
                {
                    ChangedStatus = LanguageManager[elementType == EventElementType.Cylinder ? ((CylinderStatus)statusEvent.ElementStatus).ToString() : ((KeyStatus)statusEvent.ElementStatus).ToString()],
                    DateTime = statusEvent.StatusChangeDateTime,
                    KeyHolderName = KeyHolderName(idSystem, statusEvent.IDKeyHolder),
                    CKeyUserName = CKeyUserName(idSystem, statusEvent.IDCKey),
                    Comments = statusEvent.Comments
                });
            }

            // Access rows take their localized names from the change type and the changed element
            // type. The side is shown as its plain enum name.
            AccessItems = new ObservableCollection<ViewEventAccessChangeItem>();
            foreach (EventAccessChangeInformation accessEvent in ServiceLocator.Current.GetService<IEventsAccessChangeService>().GetEventsByElement(idSystem, elementType, idElement))
            {
                ViewEventAccessChangeItem item = new ViewEventAccessChangeItem
                {
                    Side = accessEvent.ChangedSide.ToString(),
                    ChangedAccess = LanguageManager[accessEvent.ChangeType.ToString()],
                    DateTime = accessEvent.AccessChangeDateTime,
                    CKeyUserName = CKeyUserName(idSystem, accessEvent.IDCKey),
                    ElementChangedType = LanguageManager[accessEvent.ElementChangedType.ToString()]
                };
                // Name and Marking are filled after the row is built, because the service to ask
                // depends on the type of the changed element.
                SetChangedElement(item, idSystem, accessEvent.ElementChangedType, accessEvent.IDElementChanged);
                AccessItems.Add(item);
            }

            PrintStatusCommand = new RelayCommand(OnPrintStatusCommand, null);
            PrintAccessCommand = new RelayCommand(OnPrintAccessCommand, null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<ViewEventStatusChangeItem> StatusItems { get; private set; }

        public ObservableCollection<ViewEventAccessChangeItem> AccessItems { get; private set; }

        public ICommand PrintStatusCommand { get; private set; }

        public ICommand PrintAccessCommand { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// All three outputs get defaults first, so they are assigned even when the element matches
        /// no known type.
        /// </summary>
        private void GetElementIDs(out int idSystem, out EventElementType elementType, out int idElement)
        {
            idSystem = 0;
            idElement = 0;
            elementType = EventElementType.None;
            if (_element is Cylinder cylinder)
            {
                idSystem = cylinder.IDSystem;
                idElement = cylinder.ID;
                elementType = EventElementType.Cylinder;
            }
            else if (_element is ElectronicKey electronicKey)
            {
                idSystem = electronicKey.IDSystem;
                idElement = electronicKey.ID;
                elementType = EventElementType.ElectronicKey;
            }
            else if (_element is MechanicalKey mechanicalKey)
            {
                idSystem = mechanicalKey.IDSystem;
                idElement = mechanicalKey.ID;
                elementType = EventElementType.MechanicalKey;
            }
        }

        /// <summary>
        /// A holder ID of zero or less skips the lookup. The method returns an empty string both
        /// then and when no person is found.
        /// </summary>
        private string KeyHolderName(int idSystem, int idKeyHolder)
        {
            Person person = idKeyHolder > 0 ? ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(idSystem, idKeyHolder) : null;
            return person == null ? "" : new PersonUtils().GetPersonCompleteName(person);
        }

        /// <summary>
        /// The name is resolved in two steps: from the CKey ID to the CKey, then from its IDUser to
        /// the user. A non-positive ID, a missing CKey or a missing user each yields an empty
        /// string.
        /// </summary>
        private string CKeyUserName(int idSystem, int idCKey)
        {
            CKey cKey = idCKey > 0 ? ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(idSystem, idCKey) : null;
            User user = cKey == null ? null : ServiceLocator.Current.GetService<IUsersService>().GetUserByID(idSystem, cKey.IDUser);
            return user == null ? "" : user.Name;
        }

        /// <summary>
        /// Lookups that find nothing leave Name and Marking null. Key groups set only Name. Any
        /// other changed-element type leaves both untouched.
        /// </summary>
        private void SetChangedElement(ViewEventAccessChangeItem item, int idSystem, EventAccessChangedElementType elementType, int idElement)
        {
            switch (elementType)
            {
                case EventAccessChangedElementType.Cylinder:
                    Cylinder cylinder = ServiceLocator.Current.GetService<ICylindersService>().GetCylinderByID(idSystem, idElement);
                    item.Name = cylinder?.Name;
                    item.Marking = cylinder?.Marking;
                    break;
                case EventAccessChangedElementType.ElectronicKey:
                    ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(idSystem, idElement);
                    item.Name = electronicKey?.Name;
                    item.Marking = electronicKey?.Marking;
                    break;
                case EventAccessChangedElementType.KeyGroup:
                    item.Name = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(idSystem, idElement)?.Name;
                    break;
                case EventAccessChangedElementType.KeyLine:
                    KeyLine keyLine = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLineByID(idSystem, idElement);
                    item.Name = keyLine?.Name;
                    item.Marking = keyLine?.Marking;
                    break;
            }
        }

        /// <summary>
        /// The status report is chosen by the element's type. An element of any other type prints
        /// nothing.
        /// </summary>
        private void OnPrintStatusCommand(object parameter)
        {
            IReportManager reportManager = ServiceLocator.Current.GetService<IReportManager>();
            if (_element is Cylinder cylinder)
                reportManager.GenerateCylinderEventStatusChangeListReport(StatusItems, cylinder, false);
            else if (_element is ElectronicKey electronicKey)
                reportManager.GenerateElectronicKeyEventStatusChangeListReport(StatusItems, electronicKey, false);
            else if (_element is MechanicalKey mechanicalKey)
                reportManager.GenerateMechanicalKeyEventStatusChangeListReport(StatusItems, mechanicalKey, false);
        }

        /// <summary>
        /// Mirrors the status print, but passes the access rows to each type's access-change
        /// report.
        /// </summary>
        private void OnPrintAccessCommand(object parameter)
        {
            IReportManager reportManager = ServiceLocator.Current.GetService<IReportManager>();
            if (_element is Cylinder cylinder)
                reportManager.GenerateCylinderEventAccessChangeListReport(AccessItems, cylinder, false);
            else if (_element is ElectronicKey electronicKey)
                reportManager.GenerateElectronicKeyEventAccessChangeListReport(AccessItems, electronicKey, false);
            else if (_element is MechanicalKey mechanicalKey)
                reportManager.GenerateMechanicalKeyEventAccessChangeListReport(AccessItems, mechanicalKey, false);
        }
        #endregion
    }
}

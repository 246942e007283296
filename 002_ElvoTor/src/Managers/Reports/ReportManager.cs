/*
 * Builds the program's reports, shows them and saves them. Each Generate method turns its rows
 * into one or more ReportTable objects with a translated title and a subtitle naming the subject.
 * The rows are either passed in or read from a service for the current system. Show lays the
 * tables out through ReportRenderer in a new ReportBook and opens it in a fresh report view. The
 * book keeps the table list as its DataSource, which is what orientation changes and the PDF and
 * Excel saves render from again. Most Generate methods also keep their rows in a field that the
 * matching Get method returns.
 */
namespace ElvoTor.Managers.Reports
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.CylinderList;
    using ElvoTor.DataModel.Lists.KeyList;
    using ElvoTor.DataModel.SubModel.Accesses;
    using ElvoTor.FileFormats.DataModel;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.Reports.DataModel;
    using ElvoTor.Managers.Reports.DataModel.Users;
    using ElvoTor.Managers.Reports.Interfaces;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Parameters.Lockchart;
    using ElvoTor.RemoteController.DataModel;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.Accesses;
    using ElvoTor.UIModel.AuditTrail;
    using ElvoTor.UIModel.CylinderAccesses;
    using ElvoTor.UIModel.Cylinders;
    using ElvoTor.UIModel.Events;
    using ElvoTor.UIModel.KeyPersonAccesses;
    using ElvoTor.UIModel.PersonKeyCylinder;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.Reports;
    using ElvoTor.Views.Reports;
    using Microsoft.Win32;
    using Telerik.Reporting;

    /// <summary>
    /// Builds the program's reports from the rows given (or read from the services), shows them
    /// in the report view, and saves them as PDF or Excel files.
    /// </summary>
    public class ReportManager : ManagerBase, IReportManager
    {
        #region Constants
        /// <summary>
        /// Prefix of each report view's ID. Show appends a new GUID, so every report opens under
        /// its own ID.
        /// </summary>
        private const string VIEW_ID = "ViewReport";
        #endregion

        #region Private Fields
        /// <summary>
        /// Each of these lists holds the rows of the last report of its kind, replaced by reference
        /// on every Generate call. Until then it is an empty collection, never null.
        /// </summary>
        private ObservableCollection<ToDoListCylinderInformationItem> todoList = new ObservableCollection<ToDoListCylinderInformationItem>();
        private ObservableCollection<ReceiveJobsListCylinderInformationItem> receiveJobsResultList = new ObservableCollection<ReceiveJobsListCylinderInformationItem>();
        private ObservableCollection<KeyPersonAccessItem> cylinderAccessKeyList = new ObservableCollection<KeyPersonAccessItem>();
        /// <summary>
        /// Shared by the electronic-key, mechanical-key and hand-out reports, so
        /// GetKeyAccessCylinderList returns whichever of them ran last.
        /// </summary>
        private ObservableCollection<CylinderAccessItem> keyAccessCylinderList = new ObservableCollection<CylinderAccessItem>();
        private ObservableCollection<ViewAuditTrailCylinderItem> cylinderAuditTrailList = new ObservableCollection<ViewAuditTrailCylinderItem>();
        /// <summary>
        /// Set by the person key list, hand-out and hand-in reports; the last one to run wins.
        /// </summary>
        private ObservableCollection<PersonKeyItem> personKeyList = new ObservableCollection<PersonKeyItem>();
        private ObservableCollection<PersonCylinderItem> personCylinderList = new ObservableCollection<PersonCylinderItem>();
        private ObservableCollection<ViewAuditTrailKeyItem> electronicKeyAuditTrailList = new ObservableCollection<ViewAuditTrailKeyItem>();
        private ObservableCollection<ViewEventStatusChangeItem> eventStatusChangeList = new ObservableCollection<ViewEventStatusChangeItem>();
        private ObservableCollection<ViewEventAccessChangeItem> eventAccessChangeList = new ObservableCollection<ViewEventAccessChangeItem>();
        private ObservableCollection<FileFormatsImportIssue> reportIssuesList = new ObservableCollection<FileFormatsImportIssue>();
        private ObservableCollection<ControllerJob> controllerTasksResultList = new ObservableCollection<ControllerJob>();
        private ObservableCollection<RevalidatedKeyNotification> revalidatedKeysList = new ObservableCollection<RevalidatedKeyNotification>();

        private ILanguageManager languageManager;

        private IViewManager viewManager;
        #endregion

        #region Protected Properties
        /// <summary>
        /// Resolved on first read and cached. A null from the locator is requested again on the
        /// next read.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (languageManager == null)
                {
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return languageManager;
            }
        }

        /// <summary>
        /// Cached in the same way as LanguageManager.
        /// </summary>
        protected IViewManager ViewManager
        {
            get
            {
                if (viewManager == null)
                {
                    viewManager = ServiceLocator.Current.GetService<IViewManager>();
                }

                return viewManager;
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Read from the program context on every use, so a report always covers the system that is
        /// current when it runs.
        /// </summary>
        private static int CurrentSystemID
        {
            get { return ProgramContext.Current.System.CurrentSystem.ID; }
        }
        #endregion

        #region Public Methods
        public void GenerateOverdueEmployeesReport()
        {
            // Passes an empty subtitle, because the report covers the whole current system rather
            // than a single item.
            Show(false, Table("REPORT_OVERDUE_EMPLOYEES", "", ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>().GetOverdueEmployeesNotifications(CurrentSystemID)));
        }

        public void GenerateOverdueKeysReport()
        {
            Show(false, Table("REPORT_OVERDUE_KEYS", "", ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().GetOverdueKeysNotificationListAdaptersBySystem(CurrentSystemID)));
        }

        public void GenerateOverdueVisitorsReport()
        {
            Show(false, Table("REPORT_OVERDUE_VISITORS", "", ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>().GetOverdueVisitorsNotifications(CurrentSystemID)));
        }

        public void GenerateBackupRemindersReport()
        {
            // The only service query here that takes no system ID.
            Show(false, Table("REPORT_BACKUP_REMINDERS", "", ServiceLocator.Current.GetService<IBackupReminderNotificationsService>().GetBackupReminderNotifications()));
        }

        public void GenerateToDoListReport(ObservableCollection<ToDoListCylinderInformationItem> items)
        {
            // Stored before Show, so GetTodoList returns these rows even if showing the report
            // throws.
            todoList = items;
            Show(false, Table("REPORT_TO_DO_LIST", "", items));
        }

        public ObservableCollection<ToDoListCylinderInformationItem> GetTodoList()
        {
            return todoList;
        }

        public void GenerateReceiveJobsListResultReport(ObservableCollection<ReceiveJobsListCylinderInformationItem> items)
        {
            receiveJobsResultList = items;
            Show(false, Table("REPORT_RECEIVE_JOBS_RESULT", "", items));
        }

        public ObservableCollection<ReceiveJobsListCylinderInformationItem> GetReceiveJobsResultList()
        {
            return receiveJobsResultList;
        }

        public void GenerateCylinderAccessKeyListReport(ObservableCollection<KeyPersonAccessItem> items, Cylinder cylinder)
        {
            cylinderAccessKeyList = items;
            // A null cylinder gives a null subtitle, which ReportTable turns into an empty one.
            Show(false, Table("REPORT_CYLINDER_ACCESS_KEYS", cylinder?.Name, items));
        }

        public ObservableCollection<KeyPersonAccessItem> GetCylinderAccessKeyList()
        {
            return cylinderAccessKeyList;
        }

        public void GenerateKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, ElectronicKey key)
        {
            keyAccessCylinderList = items;
            Show(false, Table("REPORT_KEY_ACCESS_CYLINDERS", key?.Name, items));
        }

        public ObservableCollection<CylinderAccessItem> GetKeyAccessCylinderList()
        {
            return keyAccessCylinderList;
        }

        /// <summary>
        /// Shares the title key and the stored list with the electronic-key version; only the key
        /// type differs.
        /// </summary>
        public void GenerateMechanicalKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, MechanicalKey key)
        {
            keyAccessCylinderList = items;
            Show(false, Table("REPORT_KEY_ACCESS_CYLINDERS", key?.Name, items));
        }

        public void GenerateCylinderAuditTrailListReport(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder, bool isLandscape)
        {
            cylinderAuditTrailList = items;
            // isLandscape is passed straight through to ReportRenderer as the page orientation.
            Show(isLandscape, Table("REPORT_CYLINDER_AUDIT_TRAIL", cylinder?.Name, items));
        }

        public ObservableCollection<ViewAuditTrailCylinderItem> GetCylinderAuditTrailList()
        {
            return cylinderAuditTrailList;
        }

        public void GeneratePersonKeyListReport(ObservableCollection<PersonKeyItem> keyItems, ObservableCollection<PersonCylinderItem> cylItems, Person person)
        {
            personKeyList = keyItems;
            personCylinderList = cylItems;
            // Produces two tables in one book: the person's keys, then the person's cylinders,
            // both with the person's name as their subtitle.
            Show(false, Table("REPORT_PERSON_KEYS", PersonName(person), keyItems), Table("REPORT_PERSON_CYLINDERS", PersonName(person), cylItems));
        }

        public ObservableCollection<PersonKeyItem> GetPersonKeyList()
        {
            return personKeyList;
        }

        public ObservableCollection<PersonCylinderItem> GetPersonCylinderList()
        {
            return personCylinderList;
        }

        public void GenerateKeyAuditTrailListReport(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key, bool isLandscape)
        {
            electronicKeyAuditTrailList = items;
            Show(isLandscape, Table("REPORT_KEY_AUDIT_TRAIL", key?.Name, items));
        }

        public ObservableCollection<ViewAuditTrailKeyItem> GetElectronicKeyAuditTrailList()
        {
            return electronicKeyAuditTrailList;
        }

        public void GenerateHandOutReport(ObservableCollection<HandOut> handOutList, ObservableCollection<PersonKeyItem> keyItems, Person person, ObservableCollection<CylinderAccessItem> items, MechanicalKey mechanicalKey = null, ElectronicKey electronicKey = null)
        {
            personKeyList = keyItems;
            keyAccessCylinderList = items;
            // An electronic key takes priority over a mechanical one. With neither given, the
            // third table has an empty subtitle.
            string key = electronicKey != null ? electronicKey.Name : mechanicalKey?.Name;
            // Three tables in this order: the hand-out rows, the person's keys and the cylinders
            // the key opens. The view title comes from the first of them.
            Show(false,
                Table("REPORT_HAND_OUT", PersonName(person), handOutList),
                Table("REPORT_PERSON_KEYS", PersonName(person), keyItems),
                Table("REPORT_KEY_ACCESS_CYLINDERS", key, items));
        }

        public void GenerateHandInReport(ObservableCollection<HandIn> handInList, ObservableCollection<PersonKeyItem> keyItems, Person person)
        {
            personKeyList = keyItems;
            // The handed-in rows come first, then the person's keys.
            Show(false, Table("REPORT_HAND_IN", PersonName(person), handInList), Table("REPORT_PERSON_KEYS", PersonName(person), keyItems));
        }

        /// <summary>
        /// The rows and columns chosen in the report settings (LockchartReportResultParameter) of
        /// the whole lockchart as the main menu hands it to them.
        /// </summary>
        public void GenerateLockchartReport()
        {
            // Always landscape, whatever orientation other reports use.
            Show(true, LockchartTable());
        }

        public void GenerateUserListReport(bool isLandscape)
        {
            Show(isLandscape, Table("REPORT_USER_LIST", "", ServiceLocator.Current.GetService<IUsersService>().GetUsersBySystem(CurrentSystemID)));
        }

        public void GeneratePersonListReport(bool isLandscape)
        {
            Show(isLandscape, Table("REPORT_PERSON_LIST", "", ServiceLocator.Current.GetService<IPersonsService>().GetPersonsBySystem(CurrentSystemID)));
        }

        public void GenerateCKeyListReport(bool isLandscape)
        {
            // Each of these list reports reads every row of its kind for the current system from
            // its service.
            Show(isLandscape, Table("REPORT_CKEY_LIST", "", ServiceLocator.Current.GetService<ICKeysService>().GetCKeysBySystem(CurrentSystemID)));
        }

        public void GenerateCylinderListReport(bool isLandscape)
        {
            Show(isLandscape, Table("REPORT_CYLINDER_LIST", "", CylinderList()));
        }

        public void GenerateKeyListReport(bool isLandscape)
        {
            // Wraps each key list entry in KeyReportItem, whose properties supply the named
            // columns below.
            var items = KeyList().Select(i => new KeyReportItem(i)).ToList();
            // The column order is fixed here. Names that KeyReportItem lacks, or whose property is
            // not of plain type, are left out of the report.
            Show(isLandscape, new ReportTable(LanguageManager["REPORT_KEY_LIST"], "", items, "Type", "Name", "Marking", "Status", "KeyHolderFullName", "HandOutDateTime", "DeviceType", "ValidityMode", "ValidityFrom", "ValidityTo"));
        }

        public void GenerateCylinderEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, Cylinder cylinder, bool isLandscape)
        {
            eventStatusChangeList = items;
            Show(isLandscape, Table("REPORT_EVENT_STATUS_CHANGES", cylinder?.Name, items));
        }

        public void GenerateElectronicKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, ElectronicKey electronicKey, bool isLandscape)
        {
            eventStatusChangeList = items;
            Show(isLandscape, Table("REPORT_EVENT_STATUS_CHANGES", electronicKey?.Name, items));
        }

        public void GenerateMechanicalKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape)
        {
            eventStatusChangeList = items;
            Show(isLandscape, Table("REPORT_EVENT_STATUS_CHANGES", mechanicalKey?.Name, items));
        }

        public ObservableCollection<ViewEventStatusChangeItem> GetEventStatusChangeList()
        {
            return eventStatusChangeList;
        }

        public void GenerateCylinderEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, Cylinder cylinder, bool isLandscape)
        {
            eventAccessChangeList = items;
            Show(isLandscape, Table("REPORT_EVENT_ACCESS_CHANGES", cylinder?.Name, items));
        }

        public void GenerateElectronicKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, ElectronicKey electronicKey, bool isLandscape)
        {
            eventAccessChangeList = items;
            Show(isLandscape, Table("REPORT_EVENT_ACCESS_CHANGES", electronicKey?.Name, items));
        }

        public void GenerateMechanicalKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape)
        {
            eventAccessChangeList = items;
            Show(isLandscape, Table("REPORT_EVENT_ACCESS_CHANGES", mechanicalKey?.Name, items));
        }

        public ObservableCollection<ViewEventAccessChangeItem> GetEventAccessChangeList()
        {
            return eventAccessChangeList;
        }

        public void GenerateReportIssuesListReport(ObservableCollection<FileFormatsImportIssue> items, int importedCount, string systemNumber, string fileName, bool isExtension)
        {
            reportIssuesList = items;
            // For example, file "plan.xml", system "1001" and 12 imported rows give "plan.xml -
            // 1001 (<label>: 12)". The label is the translated imported or extension text.
            string subtitle = string.Format("{0} - {1} ({2}: {3})", fileName, systemNumber, LanguageManager[isExtension ? "REPORT_IMPORT_EXTENSION" : "REPORT_IMPORT_IMPORTED"], importedCount);
            Show(false, Table("REPORT_IMPORT_ISSUES", subtitle, items));
        }

        public ObservableCollection<FileFormatsImportIssue> GetReportIssuesList()
        {
            return reportIssuesList;
        }

        /// <summary>
        /// Stores the rows for GetControllerTasksResultList before showing them.
        /// </summary>
        public void GenerateControllerTasksResport(ObservableCollection<ControllerJob> items)
        {
            controllerTasksResultList = items;
            Show(false, Table("REPORT_CONTROLLER_TASKS", "", items));
        }

        public ObservableCollection<ControllerJob> GetControllerTasksResultList()
        {
            return controllerTasksResultList;
        }

        public void GenerateRevalidatedKeysReport(ObservableCollection<RevalidatedKeyNotification> items)
        {
            revalidatedKeysList = items;
            Show(false, Table("REPORT_REVALIDATED_KEYS", "", items));
        }

        public ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysList()
        {
            return revalidatedKeysList;
        }

        public void ChangeOrientation(ReportBook report, bool isLandscape)
        {
            // Re-lays the same tables in the requested orientation. The DataSource must be the
            // List<ReportTable> a book gets from Show; any other type throws InvalidCastException.
            ReportRenderer.FillPages(report, (List<ReportTable>)report.DataSource, isLandscape);
        }

        public void SaveReportAsPDF(byte[] reportBytes, string title)
        {
            // A cancelled dialog gives null, and nothing is written.
            string path = AskFileName(title, ".pdf", "PDF (*.pdf)|*.pdf");
            if (path != null)
                File.WriteAllBytes(path, reportBytes);
        }

        public void SaveReportAsPDF(ReportBook report, ReportInformation reportInfo)
        {
            string path = AskFileName(reportInfo.Title, ".pdf", "PDF (*.pdf)|*.pdf");
            if (path != null)
                ReportRenderer.SavePdf((List<ReportTable>)report.DataSource, reportInfo.IsLandscape, path);
        }

        public void SaveReportAsExcel(ReportBook report, string title, bool isLandscape)
        {
            string path = AskFileName(title, ".xlsx", "Excel (*.xlsx)|*.xlsx");
            if (path != null)
                ReportRenderer.SaveExcel((List<ReportTable>)report.DataSource, isLandscape, path);
        }
        #endregion

        #region Private Methods
        private ReportTable Table(string titleKey, string subtitle, IEnumerable items)
        {
            // The title key is translated here. The subtitle and columns pass unchanged to
            // ReportTable's reflection constructor.
            return new ReportTable(LanguageManager[titleKey], subtitle, items);
        }

        /// <summary>
        /// One row a key (its accesses entry), named after the key, one column a cylinder; a cell
        /// shows the access of side A and, where the cylinder has one, of side B. Of the whole
        /// lockchart (the system's cylinders by position across, the access rows down) only the
        /// rows and columns the settings chose are listed.
        /// </summary>
        private ReportTable LockchartTable()
        {
            // The settings must already be stored in the parameter manager; no default is supplied
            // when they are missing.
            LockchartReportResultParameter result = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<LockchartReportResultParameter>();
            // Y points pick cylinders, which become columns, ordered by position. Both bounds are
            // 1-based and inclusive: InitialYPoint 3 and FinalYPoint 5 give Skip(2).Take(3), so
            // the third to fifth cylinders. A final point below the initial one takes nothing.
            List<Cylinder> cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(CurrentSystemID).OrderBy(c => c.Position)
                .Skip(result.InitialYPoint - 1).Take(result.FinalYPoint - result.InitialYPoint + 1).ToList();
            // The empty first header sits above the column of key names.
            var headers = new List<string> { "" };
            headers.AddRange(cylinders.Select(c => c.Name));

            var rows = new List<List<string>>();
            // X points pick access rows with the same 1-based inclusive rule, but in the order the
            // service returns them, without sorting.
            foreach (Accesses accesses in ServiceLocator.Current.GetService<IAccessesService>().GetAccessesBySystem(CurrentSystemID).Skip(result.InitialXPoint - 1).Take(result.FinalXPoint - result.InitialXPoint + 1))
            {
                var row = new List<string> { KeyName(accesses.ID) };
                foreach (Cylinder cylinder in cylinders)
                {
                    // The cylinder's AccessesIndex, not its list position, selects the cell within
                    // this key's accesses.
                    var access = accesses.GetAccess(cylinder.AccessesIndex);
                    // An empty access gives an empty cell, a single-sided one shows A, and
                    // otherwise A and B are joined with a slash, for example "1/2".
                    row.Add(accesses.IsEmpty(access) ? "" : accesses.IsSingle(access) ? access.A.ToString() : access.A + "/" + access.B);
                }

                rows.Add(row);
            }

            return new ReportTable(LanguageManager["REPORT_LOCKCHART"], "", headers, rows);
        }

        /// <summary>
        /// The name of the key, key group, key line or C-Key whose access row this is.
        /// </summary>
        private static string KeyName(AccessesID id)
        {
            // The ID's key type picks the service that resolves IDKey within the current system.
            switch (id.KeyType)
            {
                case AccessesKeyType.ElectronicKey:
                    // A key the service does not find gives null through ?., whereas an unlisted
                    // key type falls through to the empty string below.
                    return ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(CurrentSystemID, id.IDKey)?.Name;
                case AccessesKeyType.KeyGroup:
                    return ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(CurrentSystemID, id.IDKey)?.Name;
                case AccessesKeyType.KeyLine:
                    return ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLineByID(CurrentSystemID, id.IDKey)?.Name;
                case AccessesKeyType.MechanicalKey:
                    return ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(CurrentSystemID, id.IDKey)?.Name;
                case AccessesKeyType.CKey:
                    return ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(CurrentSystemID, id.IDKey)?.Name;
            }

            return "";
        }

        /// <summary>
        /// Every cylinder of the current system, group members included, by position.
        /// </summary>
        private static List<CylinderListItemCylinderAdapter> CylinderList()
        {
            // OfType keeps only the cylinder adapters, so any other kind of entry in the full list
            // is left out of the report.
            return ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(CurrentSystemID).OfType<CylinderListItemCylinderAdapter>().ToList();
        }

        /// <summary>
        /// Every key of the current system as the key list shows it with all nodes opened: each
        /// key line, then its mechanical keys and its key groups, each group followed by its
        /// electronic keys.
        /// </summary>
        private static List<KeyListItemAdapter> KeyList()
        {
            var items = new List<KeyListItemAdapter>();
            // One batch of service calls runs per key line and per key group, so the cost grows
            // with the number of lines and groups.
            foreach (KeyLine keyLine in ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLinesBySystem(CurrentSystemID))
            {
                items.Add(new KeyListItemKeyLineAdapter(keyLine));
                items.AddRange(ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysByKeyLine(keyLine).Select(k => new KeyListItemMechanicalKeyAdapter(k)));
                foreach (KeyGroup keyGroup in ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsByKeyLine(keyLine))
                {
                    items.Add(new KeyListItemKeyGroupAdapter(keyGroup));
                    items.AddRange(ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup).Select(k => new KeyListItemElectronicKeyAdapter(k)));
                }
            }

            return items;
        }

        private static string PersonName(Person person)
        {
            // A null person gives "". Trim removes the space left by a missing name: a null
            // FirstName with LastName "Smith" gives " Smith", then "Smith".
            return person == null ? "" : (person.FirstName + " " + person.LastName).Trim();
        }

        /// <summary>
        /// Lays the tables out in a new report book and shows it in the report view.
        /// </summary>
        private void Show(bool isLandscape, params ReportTable[] tables)
        {
            var report = new ReportBook();
            // The book receives the table list that ChangeOrientation and the save methods later
            // cast back from its DataSource.
            ReportRenderer.FillPages(report, tables.ToList(), isLandscape);

            ViewReport view = ViewManager.ShowView<ViewReport>(VIEW_ID + Guid.NewGuid());
            var viewModel = (ViewModelReport)view.DataContext;
            // The view title is the first table's title, so every caller must pass at least one
            // table.
            viewModel.Title = tables[0].Title;
            viewModel.Report = report;
        }

        private static string AskFileName(string title, string extension, string filter)
        {
            // A null title falls back to "Report", so a title of "Key list" with ".pdf" proposes
            // "Key list.pdf".
            var dialog = new SaveFileDialog { FileName = (title ?? "Report") + extension, DefaultExt = extension, Filter = filter };
            // ShowDialog returns a nullable bool, and only true, meaning the user confirmed,
            // yields a path.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
        #endregion
    }
}

/*
 * Declares the report manager, whose Generate...Report methods mostly pair with a Get...List
 * method that returns an ObservableCollection of the same item type the Generate method takes, so
 * one result can feed the other. Many Generate methods also take an isLandscape flag.
 * ChangeOrientation works on a Telerik ReportBook that is already built. Saving goes through three
 * members: PDF from bytes and a title, PDF from a ReportBook with ReportInformation, and Excel
 * from a ReportBook with a title and orientation.
 */
namespace ElvoTor.Managers.Reports.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.FileFormats.DataModel;
    using ElvoTor.Managers.Reports.DataModel;
    using ElvoTor.RemoteController.DataModel;
    using ElvoTor.UIModel.AuditTrail;
    using ElvoTor.UIModel.CylinderAccesses;
    using ElvoTor.UIModel.Cylinders;
    using ElvoTor.UIModel.Events;
    using ElvoTor.UIModel.KeyPersonAccesses;
    using ElvoTor.UIModel.PersonKeyCylinder;
    using Telerik.Reporting;

    /// <summary>
    /// Defines the <see cref="IReportManager" />
    /// </summary>
    public interface IReportManager
    {
        /// <summary>
        /// Unlike most Generate methods, these four take no item list, so any data they show comes
        /// from outside the call.
        /// </summary>
        void GenerateOverdueEmployeesReport();
        void GenerateOverdueKeysReport();
        void GenerateOverdueVisitorsReport();
        void GenerateBackupRemindersReport();
        /// <summary>
        /// GetTodoList returns the same item type, so its result can be passed straight to this
        /// method.
        /// </summary>
        void GenerateToDoListReport(ObservableCollection<ToDoListCylinderInformationItem> items);
        ObservableCollection<ToDoListCylinderInformationItem> GetTodoList();

        void GenerateReceiveJobsListResultReport(ObservableCollection<ReceiveJobsListCylinderInformationItem> items);
        ObservableCollection<ReceiveJobsListCylinderInformationItem> GetReceiveJobsResultList();

        /// <summary>
        /// Each access-list report takes both the rows and the cylinder or key they belong to.
        /// </summary>
        void GenerateCylinderAccessKeyListReport(ObservableCollection<KeyPersonAccessItem> items, Cylinder cylinder);
        ObservableCollection<KeyPersonAccessItem> GetCylinderAccessKeyList();

        void GenerateKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, ElectronicKey key);
        ObservableCollection<CylinderAccessItem> GetKeyAccessCylinderList();

        /// <summary>
        /// No Get method here is specific to mechanical keys, so the caller builds the
        /// CylinderAccessItem list.
        /// </summary>
        void GenerateMechanicalKeyAccessCylinderListReport(ObservableCollection<CylinderAccessItem> items, MechanicalKey key);

        void GenerateCylinderAuditTrailListReport(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder, bool isLandscape);
        ObservableCollection<ViewAuditTrailCylinderItem> GetCylinderAuditTrailList();

        /// <summary>
        /// Takes two lists, keys and cylinders, each with its own Get method below, plus the person
        /// they belong to.
        /// </summary>
        void GeneratePersonKeyListReport(ObservableCollection<PersonKeyItem> keyItems, ObservableCollection<PersonCylinderItem> cylItems, Person person);
        ObservableCollection<PersonKeyItem> GetPersonKeyList();
        ObservableCollection<PersonCylinderItem> GetPersonCylinderList();

        void GenerateKeyAuditTrailListReport(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key, bool isLandscape);
        ObservableCollection<ViewAuditTrailKeyItem> GetElectronicKeyAuditTrailList();

        /// <summary>
        /// Both key parameters default to null, so a caller may pass a mechanical key, an
        /// electronic key or neither.
        /// </summary>
        void GenerateHandOutReport(
            ObservableCollection<HandOut> handOutList,
            ObservableCollection<PersonKeyItem> keyItems,
            Person person,
            ObservableCollection<CylinderAccessItem> items,
            MechanicalKey mechanicalKey = null,
            ElectronicKey electronicKey = null);

        /// <summary>
        /// Unlike the hand-out report, this one takes no access items or key objects.
        /// </summary>
        void GenerateHandInReport(
            ObservableCollection<HandIn> handInList,
            ObservableCollection<PersonKeyItem> keyItems,
            Person person);

        void GenerateLockchartReport();

        /// <summary>
        /// These whole-list reports take only the orientation flag.
        /// </summary>
        void GenerateUserListReport(bool isLandscape);
        void GeneratePersonListReport(bool isLandscape);
        void GenerateCKeyListReport(bool isLandscape);
        void GenerateCylinderListReport(bool isLandscape);
        void GenerateKeyListReport(bool isLandscape);

        /// <summary>
        /// Three variants, for a cylinder, an electronic key or a mechanical key, share one item
        /// type and one Get method; the same pattern repeats for access-change events.
        /// </summary>
        void GenerateCylinderEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, Cylinder cylinder, bool isLandscape);
        void GenerateElectronicKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, ElectronicKey electronicKey, bool isLandscape);
        void GenerateMechanicalKeyEventStatusChangeListReport(ObservableCollection<ViewEventStatusChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape);
        ObservableCollection<ViewEventStatusChangeItem> GetEventStatusChangeList();

        void GenerateCylinderEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, Cylinder cylinder, bool isLandscape);
        void GenerateElectronicKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, ElectronicKey electronicKey, bool isLandscape);
        void GenerateMechanicalKeyEventAccessChangeListReport(ObservableCollection<ViewEventAccessChangeItem> items, MechanicalKey mechanicalKey, bool isLandscape);
        ObservableCollection<ViewEventAccessChangeItem> GetEventAccessChangeList();

        /// <summary>
        /// Besides the issue items, the import report takes the imported count, a system number, a
        /// file name and an isExtension flag.
        /// </summary>
        void GenerateReportIssuesListReport(ObservableCollection<FileFormatsImportIssue> items, int importedCount, string systemNumber, string fileName, bool isExtension);
        ObservableCollection<FileFormatsImportIssue> GetReportIssuesList();

        void GenerateControllerTasksResport(ObservableCollection<ControllerJob> items);
        ObservableCollection<ControllerJob> GetControllerTasksResultList();

        void GenerateRevalidatedKeysReport(ObservableCollection<RevalidatedKeyNotification> items);
        ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysList();

        /// <summary>
        /// Takes the same isLandscape flag as the Generate methods but applies it to an existing
        /// ReportBook.
        /// </summary>
        void ChangeOrientation(ReportBook report, bool isLandscape);

        /// <summary>
        /// One PDF overload takes already rendered bytes and a title; the other takes the
        /// ReportBook and a ReportInformation.
        /// </summary>
        void SaveReportAsPDF(byte[] reportBytes, string title);
        void SaveReportAsPDF(ReportBook report, ReportInformation reportInfo);
        void SaveReportAsExcel(ReportBook report, string title, bool isLandscape);
    }
}

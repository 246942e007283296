/*
 * Holds the report book shown in the report view and its page orientation, and saves the book as
 * PDF or Excel through the report manager. Setting Report reads the orientation from the book
 * itself. Setting IsLandscape asks the manager to lay the book out in the new orientation, so the
 * flag and the book stay in step. Both save commands pass the current Title and IsLandscape, and
 * are enabled only while a report is set.
 */
namespace ElvoTor.ViewModels.Views.Reports
{
    using System.Windows.Input;
    using ElvoTor.Managers.Reports.DataModel;
    using ElvoTor.Managers.Reports.Interfaces;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;
    using Telerik.Reporting;

    /// <summary>
    /// View model of the report view: the report shown, its orientation and its saving.
    /// </summary>
    public class ViewModelReport : ViewModelBase
    {
        #region Private Fields
        private ReportBook report;

        private bool isLandscape;

        private IReportManager reportManager;
        #endregion

        #region Constructor
        public ViewModelReport()
        {
            SaveAsPDFCommand = new RelayCommand(p => ReportManager.SaveReportAsPDF(Report, new ReportInformation { Title = Title, IsLandscape = IsLandscape }), p => Report != null);
            SaveAsExcelCommand = new RelayCommand(p => ReportManager.SaveReportAsExcel(Report, Title, IsLandscape), p => Report != null);
        }
        #endregion

        #region Public Properties
        public string Title { get; set; }

        public string LandscapeText
        {
            get { return LanguageManager["REPORT_LANDSCAPE"]; }
        }

        public ReportBook Report
        {
            get
            {
                return report;
            }
            set
            {
                report = value;
                // This writes the field, not the property, so assigning a report never calls
                // ChangeOrientation. A null report counts as portrait.
                isLandscape = value != null && Managers.Reports.ReportRenderer.IsLandscape(value);
                Changed("Report");
                Changed("IsLandscape");
                Changed("Title");
            }
        }

        /// <summary>
        /// Setting it lays the report out again in that orientation.
        /// </summary>
        public bool IsLandscape
        {
            get
            {
                return isLandscape;
            }
            set
            {
                isLandscape = value;
                // Without a report only the flag changes. A report assigned later overwrites this
                // flag with its own orientation through the Report setter.
                if (Report != null)
                {
                    ReportManager.ChangeOrientation(Report, value);
                }

                Changed("IsLandscape");
            }
        }

        public ICommand SaveAsPDFCommand { get; private set; }

        public ICommand SaveAsExcelCommand { get; private set; }
        #endregion

        #region Private Properties
        private IReportManager ReportManager
        {
            get
            {
                // The manager is resolved on first use and kept for the life of the view model.
                if (reportManager == null)
                {
                    reportManager = ServiceLocator.Current.GetService<IReportManager>();
                }

                return reportManager;
            }
        }
        #endregion
    }
}

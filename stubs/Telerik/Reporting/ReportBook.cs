// Stand-in for Telerik Reporting's report book (Telerik Reporting is served by no registry here):
// the data a report is made from and its pages, laid out as a WPF FixedDocument for the viewer.
namespace Telerik.Reporting
{
    using System.ComponentModel;
    using System.Windows.Documents;

    /// <summary>
    /// A report: its data and the pages it is laid out on.
    /// </summary>
    public class ReportBook : INotifyPropertyChanged
    {
        private FixedDocument document;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// What the report is made from.
        /// </summary>
        public object DataSource { get; set; }

        /// <summary>
        /// The pages; laying the report out again replaces them.
        /// </summary>
        public FixedDocument Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Document)));
            }
        }
    }
}

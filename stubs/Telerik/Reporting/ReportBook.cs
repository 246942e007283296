// Stand-in for Telerik Reporting's report book (Telerik Reporting is served by no registry here),
// built on WPF's FixedDocument: the pages of a report laid out for the viewer, print and export.
namespace Telerik.Reporting
{
    using System.Windows.Documents;

    /// <summary>
    /// A report, as the pages it is laid out on.
    /// </summary>
    public class ReportBook : FixedDocument
    {
    }
}

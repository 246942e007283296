namespace ElvoTor.Managers.Reports.DataModel
{
    /// <summary>
    /// How a report is saved: its title, which names the file, and its page orientation.
    /// </summary>
    public class ReportInformation
    {
        #region Public Properties
        public string Title { get; set; }

        public bool IsLandscape { get; set; }
        #endregion
    }
}

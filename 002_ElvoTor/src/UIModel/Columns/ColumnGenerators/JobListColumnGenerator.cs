namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the cylinder job list.
    /// </summary>
    public class JobListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "JobCylinderList_"; }
        }
    }
}

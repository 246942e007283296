namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the employee list.
    /// </summary>
    public class EmployeeListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "EmployeeList_"; }
        }
    }
}

namespace ElvoTor.UIModel.Migration
{
    /// <summary>
    /// One system found in a migration file.
    /// </summary>
    public class MigrationSystemListItem
    {
        public string SystemNumber { get; set; }
    }
}

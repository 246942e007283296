namespace ElvoTor.FileFormats.Backup.Types
{
    /// <summary>
    /// Kind of backup file: the whole database (Full) or one system (System).
    /// </summary>
    public enum ManagerBackupType
    {
        Full = 1,
        System = 2
    }
}

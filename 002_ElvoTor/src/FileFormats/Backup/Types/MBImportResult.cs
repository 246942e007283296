namespace ElvoTor.FileFormats.Backup.Types
{
    /// <summary>
    /// Result of the restore of a backup file.
    /// </summary>
    public enum MBImportResult
    {
        OK,
        Cancelled,
        UnknownError
    }
}

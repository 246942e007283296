namespace ElvoTor.FileFormats.Backup.Types
{
    /// <summary>
    /// Result of the writing of a backup file.
    /// </summary>
    public enum MBExportResult
    {
        OK,
        Cancelled,
        UnknownError
    }
}

/*
 * Key names for the backup import and export dialogs, the steps and damage notice of a full backup
 * import, and the backup license checks. Each value is its constant's name without the two leading
 * underscores; for example, __ImportBackup_Title holds "ImportBackup_Title".
 */
namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Language keys of the texts shown while a backup is written or restored.
    /// </summary>
    public static class CommonTexts
    {
        public const string __ImportBackup_Title = "ImportBackup_Title";
        public const string __ImportBackup_Message = "ImportBackup_Message";
        public const string __ExportBackup_Title = "ExportBackup_Title";
        public const string __ExportBackup_Message = "ExportBackup_Message";
        public const string __ImportFullBackup_ReadData = "ImportFullBackup_ReadData";
        public const string __ImportFullBackup_DeletingData = "ImportFullBackup_DeletingData";
        public const string __ImportFullBackup_SavingData = "ImportFullBackup_SavingData";
        public const string __ImportFullBackup_Damaged = "ImportFullBackup_Damaged";
        /// <summary>
        /// License texts: the activation message and problem, plus the cases of no system and of
        /// multiple systems not being permitted.
        /// </summary>
        public const string __ActivateBackupLicense_Message = "ActivateBackupLicense_Message";
        public const string __ActivateBackupLicense_Problem = "ActivateBackupLicense_Problem";
        public const string __BackupLicense_NoSystem = "BackupLicense_NoSystem";
        public const string __BackupLicense_NotPermitMultipleSystems = "BackupLicense_NotPermitMultipleSystems";
    }
}

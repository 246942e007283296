/*
 * Holds the identifiers of progress view tasks as string constants, each equal to its own name. A
 * task and the view that shows its progress must use the same constant. Because the values are
 * const and compiled into callers, changing one requires those callers to be rebuilt.
 */
namespace ElvoTor.UIModel.ViewProgressTasks
{
    /// <summary>
    /// Identifies the task a progress view shows, so that its updates reach the right view.
    /// </summary>
    public static class ViewProgressTaskIDs
    {
        /// <summary>
        /// The constants run roughly by area: tree nodes and accesses, cylinder groups and
        /// cylinders, keys, C-Key tasks and jobs, file saves, backups and persons, and then system,
        /// network and controller tasks.
        /// </summary>
        public const string OpenNodes = "OpenNodes";
        public const string CloseNodes = "CloseNodes";
        public const string FixAccesses = "FixAccesses";
        public const string ProgramKeyHandOut = "ProgramKeyHandOut";
        public const string CreateCylinderGroup = "CreateCylinderGroup";
        public const string UpdateCylinderGroup = "UpdateCylinderGroup";
        public const string DeleteCylinderGroupAccesses = "DeleteCylinderGroupAccesses";
        public const string CreateMultipleCylinders = "CreateMultipleCylinders";
        public const string UpdateCylinder = "UpdateCylinder";
        public const string DeleteCylinderElements = "DeleteCylinderElements";
        public const string CopyCylinderAuthorizations = "CopyCylinderAuthorizations";
        /// <summary>
        /// These two use -ing names unlike the rest, but each value still equals its name, so code
        /// should refer to the constant and not retype the text.
        /// </summary>
        public const string RemakingCylinderPositions = "RemakingCylinderPositions";
        public const string FixingCylinderExternalIDs = "FixingCylinderExternalIDs";
        public const string CreateMultipleMechanicalKeys = "CreateMultipleMechanicalKeys";
        public const string SetElectronicKeyAsBroken = "SetElectronicKeyAsBroken";
        public const string SetElectronicKeyAsLost = "SetElectronicKeyAsLost";
        public const string CopyElectronicKey = "CopyElectronicKey";
        public const string ReadKeyAuditTrail = "ReadKeyAuditTrail";
        public const string ApplyDKChanges = "ApplyDKChanges";
        public const string AutofillChangingAccesses = "AutofillChangingAccesses";
        public const string AutofillAddDynamicKeyAccesses = "AutofillAddDynamicKeyAccesses";
        public const string SendTasksToCKey = "SendTasksToCKey";
        public const string ReceiveTasksFromCKey = "ReceiveTasksFromCKey";
        public const string DeleteCylinderJobs = "DeleteCylinderJobs";
        public const string DeleteKeyJobs = "DeleteKeyJobs";
        /// <summary>
        /// ELS and XML each have a save ID and an update ID, while SaveA2B has no update
        /// counterpart.
        /// </summary>
        public const string SaveELS = "SaveELS";
        public const string UpdateELS = "UpdateELS";
        public const string SaveXML = "SaveXML";
        public const string UpdateXML = "UpdateXML";
        public const string SaveA2B = "SaveA2B";
        /// <summary>
        /// Backup import and backup export have separate identifiers, so the two tasks are told
        /// apart by their ID.
        /// </summary>
        public const string ImportBackup = "ImportBackup";
        public const string ExportBackup = "ExportBackup";
        public const string ImportPersons = "ImportPersons";
        public const string DeleteSystem = "DeleteSystem";
        public const string UpdateDST = "UpdateDST";
        /// <summary>
        /// From here to the end the identifiers cover network scanning and controller tasks, such
        /// as locking, certificate renewal and software updates.
        /// </summary>
        public const string ScanNetwork = "ScanNetwork";
        public const string LockController = "LockController";
        public const string RenewCertificates = "RenewCertificates";
        public const string UpdateControllerSoftware = "UpdateControllerSoftware";
        public const string UploadSecurityUpdate = "UploadSecurityUpdate";
        public const string UpdateAppBundle = "UpdateAppBundle";
        public const string GenerateConfigFile = "GenerateConfigFile";
    }
}

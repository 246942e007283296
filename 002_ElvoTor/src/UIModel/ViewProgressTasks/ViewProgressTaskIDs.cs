namespace ElvoTor.UIModel.ViewProgressTasks
{
    /// <summary>
    /// Identifies the task a progress view shows, so that its updates reach the right view.
    /// </summary>
    public enum ViewProgressTaskIDs
    {
        OpenNodes,
        CloseNodes,
        FixAccesses,
        ProgramKeyHandOut,
        CreateCylinderGroup,
        UpdateCylinderGroup,
        DeleteCylinderGroupAccesses,
        CreateMultipleCylinders,
        UpdateCylinder,
        DeleteCylinderElements,
        CopyCylinderAuthorizations,
        RemakingCylinderPositions,
        FixingCylinderExternalIDs,
        CreateMultipleMechanicalKeys,
        SetElectronicKeyAsBroken,
        SetElectronicKeyAsLost,
        CopyElectronicKey,
        ReadKeyAuditTrail,
        ApplyDKChanges,
        AutofillChangingAccesses,
        AutofillAddDynamicKeyAccesses,
        SendTasksToCKey,
        ReceiveTasksFromCKey,
        DeleteCylinderJobs,
        DeleteKeyJobs,
        SaveELS,
        UpdateELS,
        SaveXML,
        UpdateXML,
        SaveA2B,
        ImportBackup,
        ExportBackup,
        ImportPersons,
        DeleteSystem,
        UpdateDST,
        ScanNetwork,
        LockController,
        RenewCertificates,
        UpdateControllerSoftware,
        UploadSecurityUpdate,
        UpdateAppBundle,
        GenerateConfigFile
    }
}

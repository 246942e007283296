namespace ElvoTor.UIModel.ViewProgressTasks
{
    /// <summary>
    /// Why an element could not be imported.
    /// </summary>
    public enum FileFormatsImportIssueReason
    {
        InvalidElement,
        InvalidElectronicKey,
        InvalidMechanicalKey,
        CannotFindElectronicProduct,
        WrongValue
    }
}

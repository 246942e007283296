namespace ElvoTor.CLIQResourcesBLL
{
    /// <summary>
    /// Texts of the job processing errors.
    /// </summary>
    public static class Strings
    {
        public const string JobJPReadCylAuditTrail_NumberTasksErrMsg = "A read audit trail job must hold two tasks: the audit trail and the list sizes.";
    }
}

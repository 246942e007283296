namespace ElvoTor.Types.Confirmation
{
    /// <summary>
    /// Outcome of a confirmation dialog.
    /// </summary>
    public enum ConfirmationResultType
    {
        Canceled,
        Correct
    }
}

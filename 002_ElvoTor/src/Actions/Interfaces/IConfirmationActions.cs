namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.Types.Confirmation;

    /// <summary>
    /// Definition of the Confirmation actions.
    /// </summary>
    public interface IConfirmationActions
    {
        /// <summary>
        /// Shows a modal dialog asking the user to type the given word and returns the result it
        /// reports; Canceled when the dialog leaves no result.
        /// </summary>
        ConfirmationResultType ShowConfirmationWord(string word);
    }
}

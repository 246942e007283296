/*
 * Declares the dialog service. There is one method for each dialog kind and button set. Each takes
 * the text to show, or an exception, or nothing for the fixed read-only notice, and returns the
 * button that closed the dialog. The implementation can also return Closed when no button was
 * used.
 */
namespace ElvoTor.Managers.MessageDialogs.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.MessageDialogs.Types;
    using ElvoTor.Types.Others;

    /// <summary>
    /// Definition of the message dialogs Manager. Each method shows a modal dialog and returns the
    /// button that closed it.
    /// </summary>
    public interface IMessageDialogManager : IManagerBase, IDisposable
    {
        MessageDialogButtonType ShowInformation(string text);
        /// <summary>
        /// The only overload that accepts a hidden shortcut; every other method shows its dialog
        /// without one.
        /// </summary>
        MessageDialogButtonType ShowInformation(string text, HiddenShortcut hiddenShortcut);
        MessageDialogButtonType ShowInformation_Cancel_OK(string text);
        MessageDialogButtonType ShowInformation_Cancel_Retry(string text);
        MessageDialogButtonType ShowInformation_No_Yes(string text);
        MessageDialogButtonType ShowInformation_Select(string text);
        MessageDialogButtonType ShowInformation_Cancel_Select(string text);
        MessageDialogButtonType ShowQuestion_No_Yes(string text);
        MessageDialogButtonType ShowQuestion_Cancel_OK(string text);
        MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string text);
        MessageDialogButtonType ShowWarning(string text);
        MessageDialogButtonType ShowError(string text);
        /// <summary>
        /// Takes no text: the exception itself decides what is shown, and it always appears as an
        /// error dialog.
        /// </summary>
        MessageDialogButtonType ShowException(Exception exception);
        MessageDialogButtonType ShowDemo(string text);
        /// <summary>
        /// Takes no text, because the implementation supplies the message from its language
        /// resources.
        /// </summary>
        MessageDialogButtonType ShowReadOnlyMode();
    }
}

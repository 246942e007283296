/*
 * Ties a control's enabled state and cursor to load messages for one list type. The constructor
 * subscribes, each matching ListDataLoadedMessage toggles the control, and Dispose unsubscribes
 * and releases the control.
 */
namespace ElvoTor.CustomControls.Utils
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Messages.List;
    using ElvoTor.Types.UI;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Keeps a list's grid disabled, with the wait cursor, while its data loads
    /// (ListDataLoadedMessage for the grid's list).
    /// </summary>
    public class ListDataLoadedListener : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Not readonly because Dispose clears it, and a null value makes later messages do
        /// nothing.
        /// </summary>
        private Control control;

        private readonly ListEntityType listEntityType;
        #endregion

        #region Constructor
        public ListDataLoadedListener(Control control, ListEntityType listEntityType)
        {
            this.control = control;
            this.listEntityType = listEntityType;

            // The handler is live from construction on, so messages can arrive before the owner
            // has finished its own setup.
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<ListDataLoadedMessage>(OnListDataLoaded, true);
        }
        #endregion

        #region Public Methods
        public void Dispose()
        {
            ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<ListDataLoadedMessage>(OnListDataLoaded);
            control = null;
        }
        #endregion

        #region Private Methods
        private void OnListDataLoaded(ListDataLoadedMessage message)
        {
            // Messages for other list types, and any that arrive after Dispose, are ignored.
            if (control == null || message.ListEntityType != listEntityType)
                return;

            control.IsEnabled = !message.Loading;
            // Null removes the local cursor, so after loading the control shows its normal cursor
            // again.
            control.Cursor = message.Loading ? Cursors.Wait : null;
        }
        #endregion
    }
}

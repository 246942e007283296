namespace ElvoTor.Managers.Messages.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Messages.DataModel;
    using ElvoTor.Managers.Notifications.Interfaces;

    /// <summary>
    /// Definition of the messages Manager
    /// </summary>
    public interface IMessageManager : IManagerBase, IDisposable
    {
        /// <summary>
        /// Registers the handler for the messages of type T. With inUIThread the handler runs on
        /// the thread that subscribed, when that thread has a synchronization context.
        /// </summary>
        void Subscribe<T>(Action<T> handler, bool inUIThread = false) where T : MessageBase;

        void Unsubscribe<T>(Action<T> handler) where T : MessageBase;

        /// <summary>
        /// Hands the message to its subscribers on the program's main thread, without waiting.
        /// </summary>
        void Send<T>(T message) where T : MessageBase;

        /// <summary>
        /// Hands the message to its subscribers now, on the calling thread.
        /// </summary>
        void Process<T>(T message) where T : MessageBase;

        /// <summary>
        /// Sends a VisualNotificationMessage with the text.
        /// </summary>
        void SendVisualNotification(string text);

        void SendVisualNotification(string text, EventLevel level);
    }
}

/*
 * Delivers messages to the handlers subscribed to their type. Subscriptions are kept per message
 * type in a dictionary guarded by one lock. Send moves delivery onto the context of the thread
 * that built the manager. Process then calls each handler either inline or through the context
 * captured when that handler subscribed. Subscribe and Unsubscribe may be called from any thread,
 * including from inside a handler.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ElvoTor.Managers.Messages
{
    /// <summary>
    /// Delivers the messages to the handlers subscribed to their type.
    /// </summary>
    public class MessageManager : ManagerBase, IMessageManager
    {
        #region ATTRIBUTES

        /// <summary>
        /// Guards _subscriptions and the lists inside it. Handlers are never called while it is
        /// held, so a handler can subscribe or unsubscribe without deadlocking.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Keyed by the static type argument T, not the runtime type. Send&lt;MessageBase&gt;(x)
        /// reaches only handlers subscribed for MessageBase, whatever type x really has.
        /// </summary>
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// Context of the thread that created the manager, the program's main thread.
        /// </summary>
        private readonly SynchronizationContext _mainContext;

        #endregion

        #region INITIALIZATION

        public MessageManager()
        {
            // Null when the manager is built on a thread with no synchronization context. In that
            // case Send always delivers on the caller's thread.
            _mainContext = SynchronizationContext.Current;
        }

        public override void Dispose()
        {
            lock (_lockObject)
            {
                // After this, sent messages find no handlers until something subscribes again.
                _subscriptions.Clear();
            }
        }

        #endregion

        #region METHODS

        public void Subscribe<T>(Action<T> handler, bool inUIThread = false) where T : MessageBase
        {
            lock (_lockObject)
            {
                List<Subscription> subscriptions;

                if (!_subscriptions.TryGetValue(typeof(T), out subscriptions))
                {
                    subscriptions = new List<Subscription>();
                    _subscriptions.Add(typeof(T), subscriptions);
                }

                // inUIThread captures the context current at the moment Subscribe is called, so it
                // means the UI thread only when Subscribe is called from there. A thread without a
                // context gives null, and the handler then runs wherever the message is processed.
                // The same handler subscribed twice is called twice.
                subscriptions.Add(new Subscription(handler, inUIThread ? SynchronizationContext.Current : null));
            }
        }

        public void Unsubscribe<T>(Action<T> handler) where T : MessageBase
        {
            lock (_lockObject)
            {
                List<Subscription> subscriptions;

                if (_subscriptions.TryGetValue(typeof(T), out subscriptions))
                {
                    // Removes every copy of the handler. Delegates compare equal when their target
                    // and method match, so removal needs the same method on the same object that
                    // was subscribed.
                    subscriptions.RemoveAll(s => s.Handler.Equals(handler));
                }
            }
        }

        public void Send<T>(T message) where T : MessageBase
        {
            // Already on the main context, or none was captured: delivery happens now, before Send
            // returns.
            if (_mainContext == null || _mainContext == SynchronizationContext.Current)
            {
                Process(message);
                return;
            }

            // From another thread, delivery is queued with Post, so Send returns before any
            // handler runs.
            _mainContext.Post(state => Process(message), null);
        }

        public void Process<T>(T message) where T : MessageBase
        {
            List<Subscription> subscriptions;

            lock (_lockObject)
            {
                if (!_subscriptions.TryGetValue(typeof(T), out subscriptions))
                    return;

                // A handler may subscribe or unsubscribe while the message is delivered.
                subscriptions = new List<Subscription>(subscriptions);
            }

            foreach (Subscription subscription in subscriptions)
            {
                // The cast holds because this list came from the typeof(T) entry, and Subscribe<T>
                // stores only Action<T> handlers there.
                Action<T> handler = (Action<T>)subscription.Handler;

                if (subscription.Context == null || subscription.Context == SynchronizationContext.Current)
                {
                    handler(message);
                }
                else
                {
                    // Context.Send blocks until the handler finishes on its context, so handlers
                    // still run one after another in subscription order.
                    subscription.Context.Send(state => handler(message), null);
                }
            }
        }

        public void SendVisualNotification(string text)
        {
            Send(new VisualNotificationMessage(text));
        }

        public void SendVisualNotification(string text, EventLevel level)
        {
            Send(new VisualNotificationMessage(text, level));
        }

        #endregion

        #region PRIVATES

        /// <summary>
        /// A handler and the context it runs in, when it must run in one.
        /// </summary>
        private class Subscription
        {
            public Subscription(Delegate handler, SynchronizationContext context)
            {
                Handler = handler;
                Context = context;
            }

            public Delegate Handler { get; private set; }

            public SynchronizationContext Context { get; private set; }
        }

        #endregion
    }
}

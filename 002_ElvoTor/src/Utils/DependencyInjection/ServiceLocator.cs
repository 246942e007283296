namespace ElvoTor.Utils.DependencyInjection
{
    using System;
    using System.Collections.Generic;
    using ElvoTor.CustomExceptions.ServiceLocator;

    /// <summary>
    /// Holds one instance per service type; the program registers its managers, services,
    /// transceivers and actions at start and resolves them by type.
    /// </summary>
    public class ServiceLocator
    {
        #region Private Fields
        private static readonly ServiceLocator current = new ServiceLocator();

        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        private readonly object sync = new object();
        #endregion

        #region Public Properties
        /// <summary>
        /// The program's single locator.
        /// </summary>
        public static ServiceLocator Current
        {
            get
            {
                return current;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Registers the service under the type T and returns it; a second registration of T
        /// throws ServiceLocatorServiceAlreadyRegisteredException.
        /// </summary>
        public T RegisterService<T>(T service)
        {
            lock (sync)
            {
                if (services.ContainsKey(typeof(T)))
                {
                    throw new ServiceLocatorServiceAlreadyRegisteredException(typeof(T));
                }

                services.Add(typeof(T), service);
                return service;
            }
        }

        /// <summary>
        /// Returns the service registered under the type T, or its default when there is none.
        /// </summary>
        public T GetService<T>()
        {
            lock (sync)
            {
                object service;
                return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
            }
        }

        /// <summary>
        /// Tells whether a service is registered under the type T.
        /// </summary>
        public bool IsRegistered<T>()
        {
            lock (sync)
            {
                return services.ContainsKey(typeof(T));
            }
        }

        /// <summary>
        /// Removes the service registered under the type T.
        /// </summary>
        public void UnregisterService<T>()
        {
            lock (sync)
            {
                services.Remove(typeof(T));
            }
        }

        /// <summary>
        /// Removes every registration.
        /// </summary>
        public void Clear()
        {
            lock (sync)
            {
                services.Clear();
            }
        }
        #endregion
    }
}

namespace ElvoTor.Managers.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Views.Interfaces;

    /// <summary>
    /// Opens the program's views, keeps them by their view ID while they are open and closes them,
    /// on the UI thread when called from another one.
    /// </summary>
    public class ViewManager : ManagerBase, IViewManager
    {
        #region Private Fields
        private readonly Dictionary<string, IMoveableWindow> views = new Dictionary<string, IMoveableWindow>();
        #endregion

        #region Internal Properties
        /// <summary>
        /// ID of the view being built, given to the view models it creates.
        /// </summary>
        internal static string CreatingViewID { get; private set; }
        #endregion

        #region Public Methods
        public T ShowView<T>(string dialogID) where T : IMoveableWindow, new()
        {
            T view = default(T);

            if (!InvokeOnUIThread(() => view = ShowView<T>(dialogID)))
            {
                view = CreateView<T>(dialogID);

                view.Show();
            }

            return view;
        }

        public T ShowViewDialog<T>(string dialogID) where T : IMoveableWindow, new()
        {
            T view = default(T);

            if (!InvokeOnUIThread(() => view = ShowViewDialog<T>(dialogID)))
            {
                view = CreateView<T>(dialogID);

                view.ShowDialog();
            }

            return view;
        }

        public void CloseView(string viewID)
        {
            IMoveableWindow view;

            if (views.TryGetValue(viewID, out view) && !InvokeOnUIThread(() => CloseView(viewID)))
            {
                views.Remove(viewID);

                view.Close();
            }
        }

        public bool ExistsView(string viewID)
        {
            return views.ContainsKey(viewID);
        }

        public override void Dispose()
        {
            foreach (IMoveableWindow view in new List<IMoveableWindow>(views.Values))
            {
                view.Close();
            }

            views.Clear();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Off the UI thread, runs the action on it and returns true once it is done; on the UI
        /// thread, returns false without running it.
        /// </summary>
        private static bool InvokeOnUIThread(Action action)
        {
            Dispatcher dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;

            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(action);
                return true;
            }

            return false;
        }

        private T CreateView<T>(string viewID) where T : IMoveableWindow, new()
        {
            T view;

            CreatingViewID = viewID;

            try
            {
                view = new T();
            }
            finally
            {
                CreatingViewID = null;
            }

            view.ViewID = viewID;

            Window window = view as Window;

            if (window != null)
            {
                window.Closed += (sender, e) => views.Remove(viewID);

                if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow != window && Application.Current.MainWindow.IsVisible)
                {
                    window.Owner = Application.Current.MainWindow;
                }
            }

            views[viewID] = view;

            return view;
        }
        #endregion
    }
}

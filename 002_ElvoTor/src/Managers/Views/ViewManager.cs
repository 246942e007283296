namespace ElvoTor.Managers.Views
{
    using System.Collections.Generic;
    using System.Windows;
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Views.Interfaces;

    /// <summary>
    /// Opens the program's views, keeps them by their view ID while they are open and closes them.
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
            T view = CreateView<T>(dialogID);

            view.Show();

            return view;
        }

        public T ShowViewDialog<T>(string dialogID) where T : IMoveableWindow, new()
        {
            T view = CreateView<T>(dialogID);

            view.ShowDialog();

            return view;
        }

        public void CloseView(string viewID)
        {
            IMoveableWindow view;

            if (views.TryGetValue(viewID, out view))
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

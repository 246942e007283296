namespace ElvoTor.Managers.ViewModels
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Managers.Views;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// Creates the view models of the views, with the ID of their view, and releases them.
    /// </summary>
    public class ViewModelManager : ManagerBase, IViewModelManager
    {
        #region Public Methods
        public T CreateViewModel<T>(string viewID) where T : ViewModelBase, new()
        {
            T viewModel = new T();

            viewModel.ViewID = viewID;

            viewModel.DeferredConstructor();

            return viewModel;
        }

        /// <summary>
        /// Creates the view model of the view being opened by the view manager.
        /// </summary>
        public T CreateViewModel<T>() where T : ViewModelBase, new()
        {
            return CreateViewModel<T>(ViewManager.CreatingViewID);
        }

        public void DestroyViewModel(ref object viewModel)
        {
            IDisposable disposable = viewModel as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }

            viewModel = null;
        }
        #endregion
    }
}

/*
 * Declares a disposable manager that creates view models of any ViewModelBase type with a
 * parameterless constructor, with or without a view id, and destroys one passed by reference.
 */
namespace ElvoTor.Managers.ViewModels.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// Definition of the view models Manager
    /// </summary>
    public interface IViewModelManager : IManagerBase, IDisposable
    {
        T CreateViewModel<T>(string viewID) where T : ViewModelBase, new();
        T CreateViewModel<T>() where T : ViewModelBase, new();

        void DestroyViewModel(ref object viewModel);
    }
}

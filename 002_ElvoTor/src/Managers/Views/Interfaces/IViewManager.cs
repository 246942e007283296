/*
 * Declares a disposable manager that opens IMoveableWindow types with a parameterless constructor
 * by id, either through ShowView or as a dialog, and closes or checks for a view by id.
 */
namespace ElvoTor.Managers.Views.Interfaces
{
    using System;
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.Base;

    /// <summary>
    /// Definition of the views Manager
    /// </summary>
    public interface IViewManager : IManagerBase, IDisposable
    {
        T ShowView<T>(string dialogID) where T : IMoveableWindow, new();
        T ShowViewDialog<T>(string dialogID) where T : IMoveableWindow, new();
        void CloseView(string viewID);
        bool ExistsView(string viewID);
    }
}

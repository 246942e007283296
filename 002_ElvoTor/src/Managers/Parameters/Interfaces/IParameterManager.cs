/*
 * Declares a disposable parameter manager that takes ParameterBase objects and looks them up by
 * generic subtype, optionally with a string id, and can test whether a subtype exists.
 */
namespace ElvoTor.Managers.Parameters.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Parameters.DataModel;

    /// <summary>
    /// Definition of the parameters Manager
    /// </summary>
    public interface IParameterManager : IManagerBase, IDisposable
    {
        void AddParameter(ParameterBase param);
        T GetParameter<T>() where T : ParameterBase;
        T GetParameter<T>(string id) where T : ParameterBase;
        bool ExistsParameter<T>() where T : ParameterBase;
    }
}

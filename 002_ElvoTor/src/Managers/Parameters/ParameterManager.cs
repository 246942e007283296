using ElvoTor.Managers.Base;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using System.Collections.Generic;

namespace ElvoTor.Managers.Parameters
{
    /// <summary>
    /// Keeps the parameters that one part of the program leaves for another. A parameter is kept
    /// until it is read: GetParameter hands it over and removes it.
    /// </summary>
    public class ParameterManager : ManagerBase, IParameterManager
    {
        #region ATTRIBUTES

        private readonly object _lockObject = new object();

        private readonly List<ParameterBase> _parameters = new List<ParameterBase>();

        #endregion

        #region METHODS

        public override void Dispose()
        {
            lock (_lockObject)
            {
                _parameters.Clear();
            }
        }

        /// <summary>
        /// Adds the parameter, in place of one of the same type and id.
        /// </summary>
        public void AddParameter(ParameterBase param)
        {
            lock (_lockObject)
            {
                _parameters.RemoveAll(p => p.GetType() == param.GetType() && p.Id == param.Id);

                _parameters.Add(param);
            }
        }

        public T GetParameter<T>() where T : ParameterBase
        {
            return TakeParameter<T>(p => true);
        }

        public T GetParameter<T>(string id) where T : ParameterBase
        {
            return TakeParameter<T>(p => p.Id == id);
        }

        public bool ExistsParameter<T>() where T : ParameterBase
        {
            lock (_lockObject)
            {
                return _parameters.Exists(p => p is T);
            }
        }

        #endregion

        #region PRIVATES

        private T TakeParameter<T>(System.Predicate<T> match) where T : ParameterBase
        {
            lock (_lockObject)
            {
                T parameter = (T)_parameters.Find(p => p is T && match((T)p));

                if (parameter != null)
                {
                    _parameters.Remove(parameter);
                }

                return parameter;
            }
        }

        #endregion
    }
}

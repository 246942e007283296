/*
 * Base class for database updates. The runner builds an instance through its parameterless
 * constructor and calls Execute with an opened connection inside a transaction scope.
 */
using System.Reflection;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DataModel.Base
{
    public abstract class DBUpdateBase
    {
        protected DBUpdateBase()
        {
        }

        /// <summary>
        /// The ID given by the update's information attribute
        /// </summary>
        protected int DBUpdateId
        {
            get
            {
                // Reads the attribute from the runtime type, so this getter throws on a subclass
                // that lacks DBUpdateInformationAttribute.
                return GetType().GetCustomAttribute<DBUpdateInformationAttribute>().ID;
            }
        }

        public abstract void Execute(IDatabaseConnection connection);
    }
    
}

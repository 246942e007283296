using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DataModel.Base
{
    /// <summary>
    /// Every upgrade derives directly from this and needs a public parameterless constructor to be
    /// created by reflection.
    /// </summary>
    public abstract class DBUpdateBase
    {
        protected DBUpdateBase()
        {
        }

        public abstract void Execute(IDatabaseConnection connection);
    }
    
}

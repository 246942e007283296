namespace ElvoTor.Transceivers.DatabaseTransceivers.Base
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the transceivers: the database manager they reach the database through.
    /// </summary>
    public abstract class TransceiverBase
    {
        #region Private Fields
        private IDatabaseManager databaseManager;
        #endregion

        #region Protected Properties
        protected IDatabaseManager DatabaseManager
        {
            get
            {
                return databaseManager ?? (databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>());
            }
        }
        #endregion
    }
}

using ElvoTor.Managers.Base;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.BackwardsStorage
{
    /// <summary>
    /// Keeps the compatibility document of each system in the database
    /// </summary>
    public class BackwardsStorageManager : ManagerBase, IBackwardsStorageManager
    {
        #region Private fields
        private IDatabaseManager _databaseManager;
        #endregion

        #region Properties
        /// <summary>
        /// The database manager
        /// </summary>
        private IDatabaseManager DatabaseManager
        {
            get
            {
                if (_databaseManager == null)
                {
                    _databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }
                return _databaseManager;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Get the document of a system
        /// </summary>
        /// <param name="idSystem">The system id</param>
        /// <param name="connection">The connection to read through, or null to open one</param>
        /// <returns>The document; an empty one when the system has none</returns>
        public BackwardsStorageDocument GetDocumentInDatabase(int idSystem, IDatabaseConnection connection = null)
        {
            IDatabaseConnection databaseConnection = connection ?? DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                BackwardsStorageFieldIndexer fieldIndexer = new BackwardsStorageFieldIndexer();
                IDatabaseRows rows = databaseConnection.CreateCommand(StoredProcedureNames.BackwardsStorage.GetDocumentBySystem)
                    .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                    .ExecuteQuery(fieldIndexer);

                BackwardsStorageDocument document = new BackwardsStorageDocument(idSystem, BackwardsStorageDocumentType.None, null, BackwardsStorageDocumentType.None, null);
                if (rows.CountRows() > 0)
                {
                    document = fieldIndexer.Read(rows);
                }
                rows.Close();

                return document;
            }
            finally
            {
                if (connection == null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Store the document of a system from its compressed data, as it is
        /// </summary>
        /// <param name="idSystem">The system id</param>
        /// <param name="documentType">The document type</param>
        /// <param name="data">The compressed document</param>
        /// <param name="lastDocumentType">The last document type</param>
        /// <param name="lastData">The last compressed document</param>
        public void CreateDocumentInDatabaseDirect(int idSystem, BackwardsStorageDocumentType documentType, byte[] data, BackwardsStorageDocumentType lastDocumentType, byte[] lastData)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                databaseConnection.CreateCommand(StoredProcedureNames.BackwardsStorage.CreateDocument)
                    .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("documentType", DatabaseParameterFieldType.Byte, (byte)documentType)
                    .AddParameter("data", DatabaseParameterFieldType.ByteArray, data)
                    .AddParameter("lastDocumentType", DatabaseParameterFieldType.Byte, (byte)lastDocumentType)
                    .AddParameter("lastData", DatabaseParameterFieldType.ByteArray, lastData)
                    .Execute();
            }
        }

        /// <summary>
        /// Delete the document of a system
        /// </summary>
        /// <param name="idSystem">The system id</param>
        public void DeleteDocumentInDatabase(int idSystem)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                databaseConnection.CreateCommand(StoredProcedureNames.BackwardsStorage.DeleteDocumentBySystem)
                    .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                    .Execute();
            }
        }
        #endregion
    }
}

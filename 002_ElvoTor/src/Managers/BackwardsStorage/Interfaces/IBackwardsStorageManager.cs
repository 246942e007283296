using ElvoTor.Managers.Base;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.BackwardsStorage.Interfaces
{
    /// <summary>
    /// Definition of the manager of the compatibility documents that a system keeps from the files
    /// it was imported from
    /// </summary>
    public interface IBackwardsStorageManager : IManagerBase
    {
        /// <summary>
        /// Get the document of a system
        /// </summary>
        /// <param name="idSystem">The system id</param>
        /// <param name="connection">The connection to read through, or null to open one</param>
        /// <returns>The document; an empty one when the system has none</returns>
        BackwardsStorageDocument GetDocumentInDatabase(int idSystem, IDatabaseConnection connection = null);

        /// <summary>
        /// Store the document of a system from its compressed data, as it is
        /// </summary>
        /// <param name="idSystem">The system id</param>
        /// <param name="documentType">The document type</param>
        /// <param name="data">The compressed document</param>
        /// <param name="lastDocumentType">The last document type</param>
        /// <param name="lastData">The last compressed document</param>
        void CreateDocumentInDatabaseDirect(int idSystem, BackwardsStorageDocumentType documentType, byte[] data, BackwardsStorageDocumentType lastDocumentType, byte[] lastData);

        /// <summary>
        /// Delete the document of a system
        /// </summary>
        /// <param name="idSystem">The system id</param>
        void DeleteDocumentInDatabase(int idSystem);
    }
}

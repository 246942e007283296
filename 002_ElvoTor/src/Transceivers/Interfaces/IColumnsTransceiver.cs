/*
 * Declares storage of the grid columns each user picked, keyed by system and user ID, with deletes
 * for one user or for a whole system.
 */
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Grid columns picked by each user.
    /// </summary>
    public interface IColumnsTransceiver
    {
        void CreateColumns(ColumnsDataModel pickedFields, int idSystem, int userID);
        /// <summary>
        /// This overload takes the columns as raw bytes under an idList instead of as a
        /// ColumnsDataModel.
        /// </summary>
        void CreateColumns(int idSystem, int userID, int idList, byte[] columnsData);
        void UpdateColumns(ColumnsDataModel pickedFields, int idSystem, int userID);
        ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int userID);
        void DeleteColumnsByUser(int idSystem, int userID);
        void DeleteColumnsBySystem(int idSystem);
    }
}

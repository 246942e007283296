/*
 * Reads and writes the cylinder groups of a system through stored procedures, with one connection
 * per call. Besides list, create, update and delete, it can shift the stored positions of a range
 * of groups in one call. That shift takes only integers and leaves group objects in memory
 * untouched. Create and update share one parameter builder and require exactly one affected row.
 * The single and per-system deletes and the shift do not check counts. Every failure reaches the
 * caller as DatabaseManagerBaseException.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the CylinderGroup class.
    /// </summary>
    public class CylinderGroupsTransceiver : TransceiverBase, ICylinderGroupsTransceiver
    {
        /// <summary>
        /// Passed to ExecuteQuery in the list query and then used to read each row into a
        /// CylinderGroup.
        /// </summary>
        private CylinderGroupFieldIndexer mCylinderGroupFieldIndexer = new CylinderGroupFieldIndexer();

        public CylinderGroupsTransceiver() : base()
        {

        }

        public ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem)
        {
            // A new collection is built per call; a system with no groups yields an empty
            // collection, not null.
            ObservableCollection<CylinderGroup> result = new ObservableCollection<CylinderGroup>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCylinderGroupFieldIndexer);

                    // The count is taken once. Each row is read, then NextRow advances; with 4
                    // groups, rows 0 to 3 are read in the order the procedure returns them.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCylinderGroupFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while querying or reading becomes the load error with the cause kept
                // inside.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCylinderGroups, ex);
            }
        }

        public CylinderGroup CreateCylinderGroup(CylinderGroup cylinderGroup)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.CreateCylinderGroup);
                    // The ID is taken from the group as given; nothing here generates it or reads
                    // it back.
                    addCylinderGroupParameters(cmd, cylinderGroup);

                    int numRows = cmd.Execute();
                    // Exactly one affected row is required; 0 or 2 raises the create error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateCylinderGroup);
                    }
                }

                return cylinderGroup;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinderGroups, ex);
            }
        }

        public void UpdateCylinderGroup(CylinderGroup cylinderGroup)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.UpdateCylinderGroup);
                    // Every column is sent, so any field left unset on the object is written with
                    // that unset value.
                    addCylinderGroupParameters(cmd, cylinderGroup);

                    int numRows = cmd.Execute();
                    // Zero affected rows, or more than one, raises the update error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateCylinderGroup);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinderGroups, ex);
            }
        }

        public void DeleteCylinderGroup(CylinderGroup cylinderGroup)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.DeleteCylinderGroup);
                    // Only IDSystem and ID are sent; no other field of the group is read.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cylinderGroup.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, cylinderGroup.ID);

                    // The row count is ignored, so deleting a group that no longer exists is not
                    // an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCylinderGroups, ex);
            }
        }

        public void DeleteCylinderGroupsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.DeleteCylinderGroupsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // No count check here either; a system with no groups is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCylinderGroups, ex);
            }
        }

        /// <summary>
        /// Adds offset to the position of every group of the system at fromPosition or after.
        /// </summary>
        public void MoveCylinderGroupPositions(int idSystem, int fromPosition, int offset)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Only the three integers are sent. The sign of offset and the range of
                    // fromPosition are not checked here, and no row count is checked, so a shift
                    // that matches no groups succeeds silently.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.MoveCylinderGroups);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("fromPosition", DatabaseParameterFieldType.Integer, fromPosition);
                    cmd.AddParameter("offset", DatabaseParameterFieldType.Integer, offset);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Reported as the save error, the same message used by create and update.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinderGroups, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCylinderGroupParameters(IDatabaseCommand cmd, CylinderGroup cylinderGroup)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cylinderGroup.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, cylinderGroup.ID);
            // IDExternal is sent without a length, while name and notes carry their maximum
            // lengths from DataModelSizes.CylinderGroups.
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, cylinderGroup.IDExternal);
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.Name, cylinderGroup.Name);
            cmd.AddParameter("cylinderQty", DatabaseParameterFieldType.Integer, cylinderGroup.CylinderQty);
            // Position is written as held on the object. MoveCylinderGroupPositions does not
            // update objects in memory, so a group loaded before a shift still holds its old
            // position and would write it back here.
            cmd.AddParameter("position", DatabaseParameterFieldType.Integer, cylinderGroup.Position);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.Notes, cylinderGroup.Notes);
            cmd.AddParameter("accessesIndex", DatabaseParameterFieldType.Integer, cylinderGroup.AccessesIndex);
        }
        #endregion
    }

    // @endcond
}

/*
 * Stores and loads CKeyTask records through stored procedures, and each call opens its own
 * database connection. Queries by system, or by system and job, run the procedure with the shared
 * field indexer and read the rows into CKeyTask objects in the order they come back. Create writes
 * one row, and the deletes remove the tasks of a system or of one job. The create parameters come
 * from one helper that sends the system ID, the job ID taken from the task's ID object, and the
 * task mark. Every error leaves as a DatabaseManagerBaseException carrying a ManagerStrings
 * message.
 */
using ElvoTor.DataModel;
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
    /// Transceiver responsible for receiving data from the database for the CKeyTask class.
    /// </summary>
    public class CKeyTasksTransceiver : TransceiverBase, ICKeyTasksTransceiver
    {
        /// <summary>
        /// Shared by all queries of this instance: it goes to ExecuteQuery and then reads each
        /// current row into a CKeyTask.
        /// </summary>
        private CKeyTaskFieldIndexer mCKeyTaskFieldIndexer = new CKeyTaskFieldIndexer();

        public CKeyTasksTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns an empty collection, never null, when the system has no tasks.
        /// </summary>
        public ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem)
        {
            ObservableCollection<CKeyTask> result = new ObservableCollection<CKeyTask>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeyTasks.GetCKeyTasksBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCKeyTaskFieldIndexer);

                    // The count is taken first; each pass reads the current row and then advances.
                    // With 2 rows, two tasks are added; with 0 rows, none.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCKeyTaskFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Connection, command and read errors are all reported with the load message, with
                // the cause kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCKeyTasks, ex);
            }
        }

        public CKeyTask CreateCKeyTask(CKeyTask cKeyTask)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeyTasks.CreateCKeyTask);
                    addCKeyTaskParameters(cmd, cKeyTask);

                    // Create must report exactly one affected row; 0 or more throws the create
                    // error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateCKeyTask);
                    }
                }

                // Nothing is read back, so the returned task is the same instance that was passed
                // in, unchanged.
                return cKeyTask;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Keeps the create error as it is instead of letting the general catch wrap it
                // under the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Other failures, including a null ID on the task, are reported with the save
                // message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCKeyTasks, ex);
            }
        }

        public void DeleteCKeyTasksBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeyTasks.DeleteCKeyTasksBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The row count is ignored, so a system without tasks is deleted without
                    // error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCKeyTasks, ex);
            }
        }

        /// <summary>
        /// Narrows the by-system query to one job; both IDs are sent to the procedure.
        /// </summary>
        public ObservableCollection<CKeyTask> GetCKeyTasksByJob(int idSystem, int idJob)
        {
            ObservableCollection<CKeyTask> result = new ObservableCollection<CKeyTask>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeyTasks.GetCKeyTasksByJob);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idJob", DatabaseParameterFieldType.Integer, idJob);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCKeyTaskFieldIndexer);

                    int numRows = queryResult.CountRows();
                    // Same read order as the by-system query: read the current row, then move to
                    // the next.
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCKeyTaskFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCKeyTasks, ex);
            }
        }

        public void DeleteCKeyTasksByJob(int idSystem, int idJob)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeyTasks.DeleteCKeyTasksByJob);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idJob", DatabaseParameterFieldType.Integer, idJob);

                    // The row count is not checked, so a job with no tasks completes without
                    // error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCKeyTasks, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCKeyTaskParameters(IDatabaseCommand cmd, CKeyTask cKeyTask)
        {
            // Only CreateCKeyTask calls this helper.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cKeyTask.IDSystem);
            // The job ID is taken from the task's ID object. A null ID raises a
            // NullReferenceException, which the create catch wraps under the save message.
            cmd.AddParameter("idJob", DatabaseParameterFieldType.Integer, cKeyTask.ID.IDJob);
            cmd.AddParameter("taskMark", DatabaseParameterFieldType.Integer, cKeyTask.TaskMark);
        }
        #endregion
    }

    // @endcond
}

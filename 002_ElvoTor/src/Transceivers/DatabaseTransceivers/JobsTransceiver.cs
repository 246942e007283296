/*
 * Creates, updates, deletes and loads the job records of a system through stored procedures,
 * opening one connection per call and disposing it on return. CreateJob and UpdateJob both fill
 * their commands through addJobParameters, so the two procedures receive the same seventeen
 * parameters. Both treat any affected-row count other than one as failure. The two load methods
 * differ only in the procedure they run, one for cylinder jobs and one for dynamic-key jobs, and
 * both map rows with the shared job field indexer. Deletes target one job, all jobs of a system,
 * or the jobs of one dynamic key, without checking how many rows were removed.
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
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Job class.
    /// </summary>
    public class JobsTransceiver : TransceiverBase, IJobsTransceiver
    {
        /// <summary>
        /// This one indexer serves both load methods, as the column mapping for ExecuteQuery and as
        /// the reader of each row.
        /// </summary>
        private JobFieldIndexer mJobFieldIndexer = new JobFieldIndexer();

        public JobsTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns the same Job instance it was given and reads nothing back, so the ID sent is the
        /// one already set on the object.
        /// </summary>
        public Job CreateJob(Job job)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.CreateJob);
                    // All parameters come from addJobParameters, so a column added there reaches
                    // both create and update.
                    addJobParameters(cmd, job);

                    int numRows = cmd.Execute();
                    // Any count other than one, including 0, fails with the create-specific
                    // message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateJob);
                    }
                }

                return job;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrows the row-count exception so its create-specific message is not replaced
                // by the generic save message. This catch must precede the general one.
                throw ex;
            }
            catch (Exception ex)
            {
                // Other failures are wrapped with the save message, keeping the original as inner
                // exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveJobs, ex);
            }
        }

        public void UpdateJob(Job job)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.UpdateJob);
                    addJobParameters(cmd, job);

                    int numRows = cmd.Execute();
                    // Zero rows, for example when no stored job matches, or more than one both
                    // fail with the update message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateJob);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Passes the update-specific exception through unwrapped.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveJobs, ex);
            }
        }

        /// <summary>
        /// Only the job's IDSystem and ID are sent, and no other field of the object is used.
        /// </summary>
        public void DeleteJob(Job job)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.DeleteJob);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, job.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, job.ID);

                    // The affected-row count is ignored, so deleting a job that is already gone
                    // raises nothing.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Every failure, even a DatabaseManagerBaseException, is wrapped with the delete
                // message because there is no narrower catch.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteJobs, ex);
            }
        }

        public void DeleteJobsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.DeleteJobsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteJobs, ex);
            }
        }

        /// <summary>
        /// Sends both the system ID and the dynamic-key ID; which rows are removed is decided by
        /// the procedure. As with the other deletes, the row count is not checked.
        /// </summary>
        public void DeleteJobsByDynamicKey(int idSystem, int idDynamicKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.DeleteJobsByDynamicKey);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idDynamicKey", DatabaseParameterFieldType.Integer, idDynamicKey);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteJobs, ex);
            }
        }

        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            // Created before the try, so a system without such jobs returns an empty collection,
            // not null.
            ObservableCollection<Job> result = new ObservableCollection<Job>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.GetCylinderJobsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mJobFieldIndexer);

                    // The count is read once, and each pass reads the current row and then
                    // advances. For 2 rows that is Read, NextRow, Read, NextRow.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mJobFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                // The collection is returned only after the rows are closed and the connection is
                // disposed.
                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadJobs, ex);
            }
        }

        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem)
        {
            // The same steps as GetCylinderJobsBySystem with a different procedure. Both results
            // are mapped with mJobFieldIndexer, so they share one column layout.
            ObservableCollection<Job> result = new ObservableCollection<Job>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Jobs.GetDynamicKeyJobsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mJobFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mJobFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Wrapped in the load message, like every other failure in this method.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadJobs, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addJobParameters(IDatabaseCommand cmd, Job job)
        {
            // Type, Status, Reason, ElementType and CylinderSide are converted to bytes.
            // ExtraData, JobKey and RemoteCommandData go as byte arrays, HasAuditTrails as a
            // boolean, LinkedJobs as a string and TaskQty as an integer.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, job.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, job.ID);
            cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)job.Type);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)job.Status);
            cmd.AddParameter("reason", DatabaseParameterFieldType.Byte, (byte)job.Reason);
            cmd.AddParameter("creationDateTime", DatabaseParameterFieldType.DateTime, job.CreationDateTime);
            cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, job.IDCKey);
            cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)job.ElementType);
            cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, job.IDElement);
            cmd.AddParameter("idAuxElement", DatabaseParameterFieldType.Integer, job.IDAuxElement);
            cmd.AddParameter("cylinderSide", DatabaseParameterFieldType.Byte, (byte)job.CylinderSide);
            cmd.AddParameter("extraData", DatabaseParameterFieldType.ByteArray, job.ExtraData);
            cmd.AddParameter("hasAuditTrails", DatabaseParameterFieldType.Boolean, job.HasAuditTrails);
            cmd.AddParameter("jobKey", DatabaseParameterFieldType.ByteArray, job.JobKey);
            cmd.AddParameter("remoteCommandData", DatabaseParameterFieldType.ByteArray, job.RemoteCommandData);
            cmd.AddParameter("linkedJobs", DatabaseParameterFieldType.String, job.LinkedJobs);
            cmd.AddParameter("taskQty", DatabaseParameterFieldType.Integer, job.TaskQty);
        }
        #endregion
    }

    // @endcond
}

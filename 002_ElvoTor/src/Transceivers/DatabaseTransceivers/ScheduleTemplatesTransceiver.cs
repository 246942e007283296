/*
 * Stores the schedule templates of a system through stored procedures. It can load all of a
 * system's templates, create, update or delete one, or delete all of a system's templates. Every
 * call opens its own connection, runs one command and closes it, and the only thing shared between
 * calls is the field indexer that turns result rows into ScheduleTemplate objects. Create and
 * update send the same columns through addScheduleTemplateParameters, where the schedule data is
 * turned into raw bytes according to the template's schedule mode, and both require exactly one
 * affected row. Row-count failures keep their own message, while all other errors are wrapped
 * under a load, save or delete message.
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
using ElvoTor.Types.Schedules;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the ScheduleTemplate class.
    /// </summary>
    public class ScheduleTemplatesTransceiver : TransceiverBase, IScheduleTemplatesTransceiver
    {
        /// <summary>
        /// Passed to ExecuteQuery and then used to decode each row. It is shared by every call on
        /// this instance.
        /// </summary>
        private ScheduleTemplateFieldIndexer mScheduleTemplateFieldIndexer = new ScheduleTemplateFieldIndexer();

        public ScheduleTemplatesTransceiver() : base()
        {

        }

        public ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem)
        {
            // Built before the query so that a system without templates yields an empty collection
            // instead of null.
            ObservableCollection<ScheduleTemplate> result = new ObservableCollection<ScheduleTemplate>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ScheduleTemplates.GetScheduleTemplatesBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mScheduleTemplateFieldIndexer);

                    // The count is fixed before the loop, which reads the current row before
                    // advancing. One returned row means one Read followed by one NextRow.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mScheduleTemplateFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while decoding a row, discards the partial
                // collection and raises the load message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadScheduleTemplates, ex);
            }
        }

        /// <summary>
        /// The ID must already be set on scheduleTemplate, because it is sent as a parameter and
        /// nothing is read back. The same instance is returned.
        /// </summary>
        public ScheduleTemplate CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ScheduleTemplates.CreateScheduleTemplate);
                    addScheduleTemplateParameters(cmd, scheduleTemplate);

                    // Exactly one affected row is success. Zero or several rows raise the
                    // create-specific error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateScheduleTemplate);
                    }
                }

                return scheduleTemplate;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrown unchanged so the specific create or update message is not buried under
                // the generic save message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveScheduleTemplates, ex);
            }
        }

        /// <summary>
        /// Sends every column, schedule data included, so the stored template is replaced as a
        /// whole.
        /// </summary>
        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ScheduleTemplates.UpdateScheduleTemplate);
                    addScheduleTemplateParameters(cmd, scheduleTemplate);

                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateScheduleTemplate);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveScheduleTemplates, ex);
            }
        }

        /// <summary>
        /// Only idSystem and ID identify the row to remove, and the template's other fields are not
        /// sent. The row count is not checked, so a template that is already gone raises no error.
        /// </summary>
        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ScheduleTemplates.DeleteScheduleTemplate);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, scheduleTemplate.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, scheduleTemplate.ID);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteScheduleTemplates, ex);
            }
        }

        public void DeleteScheduleTemplatesBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ScheduleTemplates.DeleteScheduleTemplatesBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The affected row count is ignored, so a system with no templates succeeds as
                    // well.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteScheduleTemplates, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addScheduleTemplateParameters(IDatabaseCommand cmd, ScheduleTemplate scheduleTemplate)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, scheduleTemplate.IDSystem);
            // The id is sent on create too, so the caller chooses it.
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, scheduleTemplate.ID);
            // Name and Notes are sent without a maximum length.
            cmd.AddParameter("name", DatabaseParameterFieldType.String, scheduleTemplate.Name);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, scheduleTemplate.Notes);
            cmd.AddParameter("scheduleMode", DatabaseParameterFieldType.Byte, (byte)scheduleTemplate.ScheduleMode);
            // DataToRaw receives the mode together with the data, so the bytes written depend on
            // the mode the template had when saved. That same mode is stored beside them in the
            // scheduleMode column.
            cmd.AddParameter("scheduleData", DatabaseParameterFieldType.ByteArray, ScheduleDataParser.DataToRaw(scheduleTemplate.ScheduleMode, scheduleTemplate.ScheduleData));
        }
        #endregion
    }

    // @endcond
}

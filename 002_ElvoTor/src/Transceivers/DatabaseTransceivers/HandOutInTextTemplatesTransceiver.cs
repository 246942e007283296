/*
 * Stores, changes, removes and lists the hand-out and hand-in text templates through stored
 * procedures, one connection per call. There are two ways to create a template: one where the
 * database produces the ID and this code copies it back onto the object, and an extended one that
 * writes the object's existing ID unchanged. Updates and the extended create demand exactly one
 * affected row, while deletes accept any count. Reads map rows to templates through the shared
 * field indexer, and every failure reaches the caller as a DatabaseManagerBaseException.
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
    /// Transceiver responsible for receiving data from the database for the HandOutInTextTemplate class.
    /// </summary>
    public class HandOutInTextTemplatesTransceiver : TransceiverBase, IHandOutInTextTemplatesTransceiver
    {
        /// <summary>
        /// Used only by the listing method, which hands it to ExecuteQuery and then reads each
        /// current row with it.
        /// </summary>
        private HandOutInTextTemplateFieldIndexer mTemplateFieldIndexer = new HandOutInTextTemplateFieldIndexer();

        public HandOutInTextTemplatesTransceiver() : base()
        {

        }

        /// <summary>
        /// The database gives the new template its ID.
        /// </summary>
        public HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.CreateHandOutInTextTemplate);
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, handOutInTextTemplate.Name);
                    cmd.AddParameter("templateText", DatabaseParameterFieldType.String, handOutInTextTemplate.TemplateText);
                    // The template type is cast and sent as a single Byte parameter; the same cast
                    // appears in the extended create and the update.
                    cmd.AddParameter("templateType", DatabaseParameterFieldType.Byte, (byte)handOutInTextTemplate.TemplateType);

                    // Runs as a query without a field indexer, because the only thing read back is
                    // the new ID, not a full template row.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    if (queryResult.CountRows() > 0)
                    {
                        // Column 0 of the first row becomes the template's ID; if no row comes
                        // back, the object keeps whatever ID it already had.
                        handOutInTextTemplate.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // Returns the same instance it was given, now carrying the database ID, rather
                // than a new copy.
                return handOutInTextTemplate;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveHandOutInTextTemplates, ex);
            }
        }

        /// <summary>
        /// Keeps the ID the template already has, as a restore needs.
        /// </summary>
        public HandOutInTextTemplate CreateHandOutInTextTemplateExtended(HandOutInTextTemplate handOutInTextTemplate)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.CreateHandOutInTextTemplateExtended);
                    // Unlike the plain create, the ID is sent as a parameter, so a caller that
                    // restores saved templates can keep the original IDs.
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, handOutInTextTemplate.ID);
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, handOutInTextTemplate.Name);
                    cmd.AddParameter("templateText", DatabaseParameterFieldType.String, handOutInTextTemplate.TemplateText);
                    cmd.AddParameter("templateType", DatabaseParameterFieldType.Byte, (byte)handOutInTextTemplate.TemplateType);

                    int numRows = cmd.Execute();
                    // Anything other than one affected row raises the create-specific message; the
                    // catch below lets that exception pass without wrapping.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateHandOutInTextTemplate);
                    }
                }

                return handOutInTextTemplate;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrows the row-count exception unchanged so the general catch does not rewrap
                // it under the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveHandOutInTextTemplates, ex);
            }
        }

        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.UpdateHandOutInTextTemplate);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, handOutInTextTemplate.ID);
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, handOutInTextTemplate.Name);
                    cmd.AddParameter("templateText", DatabaseParameterFieldType.String, handOutInTextTemplate.TemplateText);
                    cmd.AddParameter("templateType", DatabaseParameterFieldType.Byte, (byte)handOutInTextTemplate.TemplateType);

                    // If no row matches the ID, zero rows are affected and this raises the update
                    // message, so an update never silently does nothing.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateHandOutInTextTemplate);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveHandOutInTextTemplates, ex);
            }
        }

        public void DeleteHandOutInTextTemplate(int id)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.DeleteHandOutInTextTemplate);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, id);

                    // The affected-row count is ignored, so deleting an ID that does not exist is
                    // not reported as an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteHandOutInTextTemplates, ex);
            }
        }

        public void DeleteHandOutInTextTemplates()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Sends no parameters, so which templates are removed is decided entirely by
                    // the stored procedure.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.DeleteHandOutInTextTemplates);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteHandOutInTextTemplates, ex);
            }
        }

        public ObservableCollection<HandOutInTextTemplate> GetHandOutInTextTemplates()
        {
            ObservableCollection<HandOutInTextTemplate> result = new ObservableCollection<HandOutInTextTemplate>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.GetHandOutInTextTemplates);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mTemplateFieldIndexer);

                    int numRows = queryResult.CountRows();
                    // Reads one template per counted row and then advances; zero rows leave the
                    // collection empty, and two rows give two reads and two NextRow calls.
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mTemplateFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadHandOutInTextTemplates, ex);
            }
        }
    }

    // @endcond
}

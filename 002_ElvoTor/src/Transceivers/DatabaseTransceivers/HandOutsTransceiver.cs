/*
 * Writes and reads hand-out records through stored procedures, opening one short-lived database
 * connection per call. Create and update bind the same twelve hand-out fields as parameters and
 * require the procedure to report exactly one affected row. The reads turn result rows into
 * HandOut objects through the shared field indexer, and the delete removes every hand-out of a
 * system in one call. Every failure reaches the caller as DatabaseManagerBaseException. Exceptions
 * thrown by the row-count checks pass through unchanged, and anything else is wrapped with a
 * localized load, save or delete message, with the original as inner exception.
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
    /// Transceiver responsible for receiving data from the database for the HandOut class.
    /// </summary>
    public class HandOutsTransceiver : TransceiverBase, IHandOutsTransceiver
    {
        /// <summary>
        /// This one indexer is passed to ExecuteQuery and later to Read, so the column mapping used
        /// to run a query is the same one used to read its rows back.
        /// </summary>
        private HandOutFieldIndexer mHandOutFieldIndexer = new HandOutFieldIndexer();

        public HandOutsTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns the same instance it was given and refreshes nothing from the database, so the
        /// ID sent is whatever the caller already put on the object.
        /// </summary>
        public HandOut CreateHandOut(HandOut handOut)
        {
            try
            {
                // The using block disposes the connection when the block ends, including when
                // Execute or the row-count check throws.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOuts.CreateHandOut);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, handOut.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, handOut.ID);
                    // KeyType here and PersonType below are sent as their numeric byte value, not
                    // as enum names.
                    cmd.AddParameter("keyType", DatabaseParameterFieldType.Byte, (byte)handOut.KeyType);
                    cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, handOut.IDKey);
                    cmd.AddParameter("idPerson", DatabaseParameterFieldType.Integer, handOut.IDPerson);
                    cmd.AddParameter("personType", DatabaseParameterFieldType.Byte, (byte)handOut.PersonType);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, handOut.IDUser);
                    cmd.AddParameter("handOutDateTime", DatabaseParameterFieldType.DateTime, handOut.HandOutDateTime);
                    // HandInDateTime and IDHandIn are sent on creation as well, so create and
                    // update bind exactly the same set of parameters.
                    cmd.AddParameter("handInDateTime", DatabaseParameterFieldType.DateTime, handOut.HandInDateTime);
                    cmd.AddParameter("handOutText", DatabaseParameterFieldType.String, handOut.HandOutText);
                    cmd.AddParameter("creationDateTime", DatabaseParameterFieldType.DateTime, handOut.CreationDateTime);
                    cmd.AddParameter("idHandIn", DatabaseParameterFieldType.Integer, handOut.IDHandIn);

                    int numRows = cmd.Execute();
                    // Any count other than one fails with the create-specific message, for example
                    // 0 when the procedure inserts nothing.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateHandOut);
                    }
                }

                return handOut;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Catches the row-count exception thrown above and rethrows it, so the
                // create-specific message is not replaced by the generic save message. The
                // compiler requires this narrower catch to come before the general one.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a connection or parameter error, is wrapped with the
                // save message and kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveHandOuts, ex);
            }
        }

        /// <summary>
        /// Sends every field, so each column the procedure writes receives the object's current
        /// value, not only the fields that changed.
        /// </summary>
        public void UpdateHandOut(HandOut handOut)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOuts.UpdateHandOut);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, handOut.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, handOut.ID);
                    cmd.AddParameter("keyType", DatabaseParameterFieldType.Byte, (byte)handOut.KeyType);
                    cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, handOut.IDKey);
                    cmd.AddParameter("idPerson", DatabaseParameterFieldType.Integer, handOut.IDPerson);
                    cmd.AddParameter("personType", DatabaseParameterFieldType.Byte, (byte)handOut.PersonType);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, handOut.IDUser);
                    cmd.AddParameter("handOutDateTime", DatabaseParameterFieldType.DateTime, handOut.HandOutDateTime);
                    cmd.AddParameter("handInDateTime", DatabaseParameterFieldType.DateTime, handOut.HandInDateTime);
                    cmd.AddParameter("handOutText", DatabaseParameterFieldType.String, handOut.HandOutText);
                    cmd.AddParameter("creationDateTime", DatabaseParameterFieldType.DateTime, handOut.CreationDateTime);
                    cmd.AddParameter("idHandIn", DatabaseParameterFieldType.Integer, handOut.IDHandIn);

                    int numRows = cmd.Execute();
                    // Zero affected rows, for instance when no stored hand-out matches, fails here
                    // with the update message, and so do two or more.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateHandOut);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Passes the update-specific exception through instead of wrapping it in the save
                // message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveHandOuts, ex);
            }
        }

        /// <summary>
        /// Returns null when the system holds no hand-out with this ID.
        /// </summary>
        public HandOut GetHandOutByID(int idSystem, int id)
        {
            HandOut result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOuts.GetHandOutByID);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, id);

                    // The indexer tells ExecuteQuery which columns to map for the Read call below.
                    IDatabaseRows queryResult = cmd.ExecuteQuery(mHandOutFieldIndexer);

                    // With no rows, result stays null. With several rows, only the row the result
                    // is positioned on is read, because NextRow is never called.
                    if (queryResult.CountRows() > 0)
                    {
                        result = mHandOutFieldIndexer.Read(queryResult);
                    }

                    // The rows are closed before the using block disposes the connection.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // There is no separate catch here, so even a DatabaseManagerBaseException raised
                // inside is wrapped in the load message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadHandOuts, ex);
            }
        }

        public ObservableCollection<HandOut> GetHandOutsBySystem(int idSystem)
        {
            // Created before the try, so a system without hand-outs yields an empty collection
            // rather than null.
            ObservableCollection<HandOut> result = new ObservableCollection<HandOut>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOuts.GetHandOutsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mHandOutFieldIndexer);

                    // The count is taken once before the loop. Read maps the current row and
                    // NextRow then advances, so with 3 rows the loop reads rows one, two and three
                    // and calls NextRow three times.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mHandOutFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadHandOuts, ex);
            }
        }

        /// <summary>
        /// The affected-row count is not checked, so clearing a system that has no hand-outs is not
        /// an error.
        /// </summary>
        public void DeleteHandOutsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandOuts.DeleteHandOutsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteHandOuts, ex);
            }
        }
    }

    // @endcond
}

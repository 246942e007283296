/*
 * Reads, creates, updates and deletes controller rows through stored procedures, with one database
 * connection per call. Each method gets a connection from DatabaseManager, builds a command for a
 * named procedure, binds its parameters by name and runs it. The read path then maps the single
 * result row into a Controller through the shared field indexer. In the read, create and update
 * methods, exceptions they raise themselves reach the caller unchanged as
 * DatabaseManagerBaseException. Any other exception is wrapped with a localized message and kept
 * as the inner exception.
 */
using ElvoTor.CLIQ.CLIQObjects;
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
using System.Linq;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Controllers.
    /// </summary>
    public class ControllersTransceiver : TransceiverBase, IControllersTransceiver
    {
        /// <summary>
        /// One indexer per transceiver instance. GetControllerBySystem hands it first to
        /// ExecuteQuery and then to Read, which turns the resulting rows into a Controller.
        /// </summary>
        private ControllerFieldIndexer mControllerFieldIndexer = new ControllerFieldIndexer();

        public ControllersTransceiver() : base()
        {

        }

        /// <summary>
        /// Loads the one controller of a system. Anything other than exactly one row throws an
        /// exception rather than returning null or a default Controller. That covers zero rows, for
        /// a system without a controller, and two or more rows.
        /// </summary>
        public Controller GetControllerBySystem(int idSystem)
        {
            // This placeholder is never returned: every path either replaces it with the row read
            // below or throws.
            Controller controller = new Controller();

            try
            {
                // The connection is created inside the try here, so a failure to open it is also
                // wrapped with the localized load message.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Controllers.GetControllersBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mControllerFieldIndexer);

                    int numRows = queryResult.CountRows();
                    if (numRows != 1)
                    {
                        // The first handler below catches this and rethrows it unchanged, so the
                        // caller sees this fixed text, not the localized load error.
                        throw new DatabaseManagerBaseException("Couldn't load the controller.");
                    }

                    controller = mControllerFieldIndexer.Read(queryResult);
                }

                return controller;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Exceptions already of the manager's type, such as the row-count check above, go
                // out without a second wrap.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a query error, is wrapped with the localized load
                // message and kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadControllers, ex);
            }
        }

        /// <summary>
        /// Passes the controller's own IDSystem and ID to the procedure and returns nothing, so the
        /// controller object is not changed by this call.
        /// </summary>
        public void CreateController(Controller controller)
        {
            // The connection is created outside the try, so an exception while creating it leaves
            // this method unwrapped. Exceptions inside the try are handled before the connection
            // is disposed.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Controllers.CreateController);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, controller.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, controller.ID);
                    // The name, marking, address and port strings are bound with their sizes from
                    // DataModelSizes; the two thumbprints below are bound without a size.
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Name, controller.Name);
                    cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Marking, controller.Marking);
                    cmd.AddParameter("ipAddress", DatabaseParameterFieldType.String, DataModelSizes.Controllers.IPAddress, controller.IPAddress);
                    cmd.AddParameter("port", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Port, controller.Port);
                    cmd.AddParameter("lastHeartbeat", DatabaseParameterFieldType.DateTime, controller.LastHeartbeat);
                    cmd.AddParameter("useCustomIP", DatabaseParameterFieldType.Boolean, controller.UseCustomIP);
                    cmd.AddParameter("serverCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerCertificateThumbprint);
                    cmd.AddParameter("serverGenericCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerGenericCertificateThumbprint);
                    cmd.AddParameter("lastControllerCheck", DatabaseParameterFieldType.DateTime, controller.LastControllerCheck);
                    cmd.AddParameter("certificateCA", DatabaseParameterFieldType.ByteArray, controller.CertificateCA);
                    cmd.AddParameter("serverCertificateExpirationDate", DatabaseParameterFieldType.DateTime, controller.ServerCertificateExpirationDate);

                    // Exactly one affected row counts as success. Zero, or more than one, throws
                    // with the create message, which the first catch passes on unwrapped.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateController);
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Other failures get the shared save message, the same one UpdateController
                    // uses, so the message alone does not tell a failed insert from a failed
                    // update.
                    throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveControllers, ex);
                }
            }
        }

        /// <summary>
        /// Sends the same parameters, with the same names and order, as CreateController, but to
        /// the update procedure. A change to the controller's stored fields has to be made in both
        /// methods.
        /// </summary>
        public void UpdateController(Controller controller)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Controllers.UpdateController);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, controller.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, controller.ID);
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Name, controller.Name);
                    cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Marking, controller.Marking);
                    cmd.AddParameter("ipAddress", DatabaseParameterFieldType.String, DataModelSizes.Controllers.IPAddress, controller.IPAddress);
                    cmd.AddParameter("port", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Port, controller.Port);
                    cmd.AddParameter("lastHeartbeat", DatabaseParameterFieldType.DateTime, controller.LastHeartbeat);
                    cmd.AddParameter("useCustomIP", DatabaseParameterFieldType.Boolean, controller.UseCustomIP);
                    cmd.AddParameter("serverCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerCertificateThumbprint);
                    cmd.AddParameter("serverGenericCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerGenericCertificateThumbprint);
                    cmd.AddParameter("lastControllerCheck", DatabaseParameterFieldType.DateTime, controller.LastControllerCheck);
                    cmd.AddParameter("certificateCA", DatabaseParameterFieldType.ByteArray, controller.CertificateCA);
                    cmd.AddParameter("serverCertificateExpirationDate", DatabaseParameterFieldType.DateTime, controller.ServerCertificateExpirationDate);

                    // A controller with no matching row gives zero affected rows, and so an
                    // exception with the update message rather than a silent no-op.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateController);
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveControllers, ex);
                }
            }
        }

        /// <summary>
        /// Removes every controller of the system. Every exception raised inside the try is wrapped
        /// with the delete message, including one already of the manager's type. Any affected row
        /// count, zero included, is accepted.
        /// </summary>
        public void DeleteControllersBySystem(int idSystem)
        {
            // Created before the try, so a failure here is not wrapped; the finally block below
            // disposes the connection in place of a using statement.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Controllers.DeleteControllersBySystem);
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                int numRows = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteControllers, ex);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
    }


    // @endcond
}

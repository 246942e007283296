/*
 * Stores and reads each user's column layout for a system through stored procedures, with the
 * layout kept as a byte array that ColumnsParser converts to and from a ColumnsDataModel. The
 * create and update methods send system, user, collection and serialized bytes, and treat any
 * affected-row count other than 1 as a failure. GetColumnsByUser reads the stored bytes for one
 * section. When nothing is found or the query fails, it takes the default layout from the columns
 * service, saves it through CreateColumns and returns it. Write and delete failures reach the
 * caller as DatabaseManagerBaseException.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class ColumnsTransceiver : TransceiverBase, IColumnsTransceiver
    {
        #region Services definition
        private IColumnsService _columnsService;
        /// <summary>
        /// Resolves IColumnsService from the service locator on first access and caches it in the
        /// field, so the locator is not queried until a default layout is actually needed.
        /// </summary>
        private IColumnsService columnsService
        {
            get
            {
                if (_columnsService == null)
                    _columnsService = ServiceLocator.Current.GetService<IColumnsService>();

                return _columnsService;
            }
        }
        #endregion

        #region Constructors
        public ColumnsTransceiver()
        {
        }
        #endregion

        /// <summary>
        /// Serializes the model before opening the connection, so a parser failure never touches
        /// the database; the model's Collection, cast to int, becomes the collection parameter.
        /// </summary>
        public void CreateColumns(ColumnsDataModel pickedFields, int idSystem, int userID)
        {
            try
            {
                byte[] columnsData = ColumnsParser.DataToRaw(pickedFields);

                using (IDatabaseConnection con = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    int res = 0;
                    IDatabaseCommand comm = con.CreateCommand(StoredProcedureNames.Columns.CreateUserColumns)
                                               .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                               .AddParameter("userID", DatabaseParameterFieldType.Integer, userID)
                                               .AddParameter("collection", DatabaseParameterFieldType.Integer, (int)pickedFields.Collection)
                                               .AddParameter("columnsData", DatabaseParameterFieldType.ByteArray, columnsData);
                    res = comm.Execute();

                    // Exactly one affected row counts as success; for example, 0 rows means the
                    // insert did nothing and raises the create error.
                    if (res != 1)
                        throw new DatabaseManagerBaseException(Messages.Columns.CreateColumns_Error);
                }
            }
            catch (DatabaseManagerBaseException dbEx)
            {
                // Rethrown as is, so the generic handler below does not wrap the row-count error
                // in the unexpected-error message.
                throw dbEx;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(Messages.Columns.CreateColumns_UnexpectedError, ex);
            }
        }
        /// <summary>
        /// Overload for callers that already hold serialized bytes and a numeric list id; it calls
        /// the same procedure with the same one-row success rule.
        /// </summary>
        public void CreateColumns(int idSystem, int userID, int idList, byte[] columnsData)
        {
            try
            {
                using (IDatabaseConnection con = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    int res = 0;

                    IDatabaseCommand comm = con.CreateCommand(StoredProcedureNames.Columns.CreateUserColumns)
                                               .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                               .AddParameter("userID", DatabaseParameterFieldType.Integer, userID)
                                               .AddParameter("collection", DatabaseParameterFieldType.Integer, idList)
                                               .AddParameter("columnsData", DatabaseParameterFieldType.ByteArray, columnsData);

                    res = comm.Execute();

                    if (res != 1)
                        throw new DatabaseManagerBaseException(Messages.Columns.CreateColumns_Error);
                }
            }
            catch (DatabaseManagerBaseException dbEx)
            {
                throw dbEx;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(Messages.Columns.CreateColumns_UnexpectedError, ex);
            }
        }

        /// <summary>
        /// Removes every stored layout of one user in one system.
        /// </summary>
        public void DeleteColumnsByUser(int idSystem, int userID)
        {
            try
            {
                int res = 0;

                using (IDatabaseConnection con = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand comm = con.CreateCommand(StoredProcedureNames.Columns.DeleteColumnsByUser)
                                               .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                               .AddParameter("userID", DatabaseParameterFieldType.Integer, userID);
                    // The affected count is never compared, so a user with no stored layouts is
                    // deleted without error.
                    res = comm.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(Messages.Columns.DeleteColumnByUser_UnexpectedError, ex);
            }
        }

        /// <summary>
        /// Never throws for database or parsing problems: a missing row or a failing query creates
        /// and stores the section's default layout, and any later failure returns defaults without
        /// storing them.
        /// </summary>
        public ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int userID)
        {
            bool columnsExists = true;
            // Starts empty, so the parser receives an empty array rather than null if a row were
            // not read.
            byte[] dataFound = new byte[0];

            try
            {
                using (IDatabaseConnection con = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    try
                    {
                        IDatabaseCommand comm = con.CreateCommand(StoredProcedureNames.Columns.GetColumnsByUser)
                                              .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                              .AddParameter("userID", DatabaseParameterFieldType.Integer, userID)
                                              .AddParameter("columnsSection", DatabaseParameterFieldType.Integer, (int)section);

                        IDatabaseRows rowCols = comm.ExecuteQuery();

                        // Only the first column of the first row is read as the serialized layout.
                        if (rowCols.HasRows(1))
                            dataFound = rowCols.GetBytes(0);

                        if (!rowCols.HasRows(1))
                            columnsExists = false;
                    }
                    catch
                    {
                        // A failing query is handled like a missing row, so a broken read also
                        // leads to the default layout being written.
                        columnsExists = false;
                    }

                    // Saving the default means the next call finds a stored row; if CreateColumns
                    // throws here, the outer handler still returns defaults, but nothing is saved.
                    if (!columnsExists)
                    {
                        ColumnsDataModel model = getDefaultColumnsByCollection(section);
                        CreateColumns(model, idSystem, userID);
                        return model;
                    }

                    ColumnsDataModel result = new ColumnsDataModel(section);
                    // RawToData fills the section-initialized model through the ref argument.
                    ColumnsParser.RawToData(dataFound, ref result);

                    return result;
                }
            }
            catch (Exception)
            {
                // Catches anything from the connection, the save of defaults or the parser, and
                // falls back to the service defaults.
                return getDefaultColumnsByCollection(section);
            }
        }

        /// <summary>
        /// Overwrites the stored layout for the model's collection, using the same parameters as
        /// CreateColumns but the update procedure.
        /// </summary>
        public void UpdateColumns(ColumnsDataModel pickedFields, int idSystem, int userID)
        {
            try
            {
                byte[] columnsData = ColumnsParser.DataToRaw(pickedFields);

                using (IDatabaseConnection con = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    int res = 0;
                    IDatabaseCommand comm = con.CreateCommand(StoredProcedureNames.Columns.UpdateUserColumns)
                                               .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                               .AddParameter("userID", DatabaseParameterFieldType.Integer, userID)
                                               .AddParameter("collection", DatabaseParameterFieldType.Integer, (int)pickedFields.Collection)
                                               .AddParameter("columnsData", DatabaseParameterFieldType.ByteArray, columnsData);
                    res = comm.Execute();

                    // With no separate handler for DatabaseManagerBaseException, this error is
                    // caught below and wrapped under the unexpected-error message, with the
                    // row-count exception as the inner exception.
                    if (res != 1)
                        throw new DatabaseManagerBaseException(Messages.Columns.UpdateColumns_Error);
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(Messages.Columns.UpdateColumns_UnexpectedError, ex);
            }
        }

        /// <summary>
        /// Removes the layouts of all users of one system in one call.
        /// </summary>
        public void DeleteColumnsBySystem(int idSystem)
        {
            try
            {
                int res = 0;

                using (IDatabaseConnection con = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand comm = con.CreateCommand(StoredProcedureNames.Columns.DeleteColumnsBySystem)
                                               .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // As with the per-user delete, the affected count is not checked, so deleting
                    // zero rows succeeds.
                    res = comm.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(Messages.Columns.DeleteColumnBySystem_UnexpectedError, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Default layouts come only from the columns service; this transceiver holds no column
        /// definitions of its own.
        /// </summary>
        private ColumnsDataModel getDefaultColumnsByCollection(ColumnsSection collection)
        {
            return columnsService.GetDefaultColumnsByCollection(collection);
        }
        #endregion
    }
}

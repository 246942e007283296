/*
 * Stores view settings for each user of a system, keyed by the pair of system ID and user ID.
 * Create and Update bind the same values, taken from the Lockchart, CKeysLockchart and Lists parts
 * of a UserConfiguration. Get maps a stored row back through the shared field indexer. Update only
 * changes an existing row, so a pair has to be created before it can be updated. Every call opens
 * and disposes its own connection and turns failures into DatabaseManagerBaseException with a
 * localized message.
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
    /// Transceiver responsible for receiving data from the database for the UserConfiguration class.
    /// </summary>
    public class UserConfigurationTransceiver : TransceiverBase, IUserConfigurationTransceiver
    {
        /// <summary>
        /// Used only by GetUserConfiguration, both to run the query and to map the returned row
        /// back into a UserConfiguration.
        /// </summary>
        private UserConfigurationFieldIndexer mUserConfigurationFieldIndexer = new UserConfigurationFieldIndexer();

        public UserConfigurationTransceiver() : base()
        {

        }

        /// <summary>
        /// Inserts the settings for one system and user pair. The procedure must report exactly one
        /// affected row.
        /// </summary>
        public void CreateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.UserConfiguration.CreateUserConfiguration);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, idUser);
                    // Values are read from three parts of the configuration. If the configuration
                    // or one of those parts is null, the NullReferenceException is caught below
                    // and wrapped as a save error.
                    cmd.AddParameter("headerExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.HeaderExpanded);
                    // Splitter positions are sent as doubles and zoom values as integers, the same
                    // types Update binds for the same names.
                    cmd.AddParameter("splitterLeft", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterLeft);
                    cmd.AddParameter("splitterTop", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterTop);
                    cmd.AddParameter("zoomValue", DatabaseParameterFieldType.Integer, userConfiguration.Lockchart.ZoomValue);
                    cmd.AddParameter("flipped", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.Flipped);
                    // The CKeysLockchart group sends splitter, zoom and flipped values but no
                    // headerExpanded value; only the main lockchart has one.
                    cmd.AddParameter("cKeysLockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterLeft);
                    cmd.AddParameter("cKeysLockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterTop);
                    cmd.AddParameter("cKeysLockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.CKeysLockchart.ZoomValue);
                    cmd.AddParameter("cKeysLockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.Flipped);
                    cmd.AddParameter("keyListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.KeyListShowAll);
                    cmd.AddParameter("cylinderListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.CylinderListShowAll);
                    cmd.AddParameter("lockchartShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowAll);
                    cmd.AddParameter("lockchartShowOnlyElectronic", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowOnlyElectronic);
                    cmd.AddParameter("personListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.PersonListShowAll);
                    cmd.AddParameter("remoteListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.RemoteListShowAll);
                    // These two list settings are sent as integers, unlike the boolean show-all
                    // flags above them.
                    cmd.AddParameter("lockchartShowStates", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStates);
                    cmd.AddParameter("lockchartShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStructure);

                    // Exactly one affected row counts as success. Any other count, such as 0,
                    // raises the create-configuration error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateUserConfiguration);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Passes on the create error thrown just above without wrapping it in the generic
                // save message; the narrower catch has to come before the general one.
                throw ex;
            }
            catch (Exception ex)
            {
                // Other failures, from binding or executing the command, are wrapped with the
                // save-configuration message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveUserConfiguration, ex);
            }
        }

        /// <summary>
        /// Returns null when the user has no configuration.
        /// </summary>
        public UserConfiguration GetUserConfiguration(int idSystem, int idUser)
        {
            UserConfiguration result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.UserConfiguration.GetUserConfiguration);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, idUser);

                    // The indexer is passed so that Read below can map the row's columns into a
                    // UserConfiguration.
                    IDatabaseRows queryResult = cmd.ExecuteQuery(mUserConfigurationFieldIndexer);

                    if (queryResult.CountRows() > 0)
                    {
                        // Only the first row is mapped, even if the procedure returns more than
                        // one for the pair.
                        result = mUserConfigurationFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadUserConfiguration, ex);
            }
        }

        /// <summary>
        /// Overwrites every stored setting of the pair with the values in the object. Nothing is
        /// updated on its own, so the object must be fully filled.
        /// </summary>
        public void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.UserConfiguration.UpdateUserConfiguration);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, idUser);
                    cmd.AddParameter("headerExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.HeaderExpanded);
                    cmd.AddParameter("splitterLeft", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterLeft);
                    cmd.AddParameter("splitterTop", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterTop);
                    cmd.AddParameter("zoomValue", DatabaseParameterFieldType.Integer, userConfiguration.Lockchart.ZoomValue);
                    cmd.AddParameter("flipped", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.Flipped);
                    cmd.AddParameter("cKeysLockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterLeft);
                    cmd.AddParameter("cKeysLockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterTop);
                    cmd.AddParameter("cKeysLockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.CKeysLockchart.ZoomValue);
                    cmd.AddParameter("cKeysLockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.Flipped);
                    cmd.AddParameter("keyListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.KeyListShowAll);
                    cmd.AddParameter("cylinderListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.CylinderListShowAll);
                    cmd.AddParameter("lockchartShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowAll);
                    cmd.AddParameter("lockchartShowOnlyElectronic", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowOnlyElectronic);
                    cmd.AddParameter("personListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.PersonListShowAll);
                    cmd.AddParameter("remoteListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.RemoteListShowAll);
                    cmd.AddParameter("lockchartShowStates", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStates);
                    cmd.AddParameter("lockchartShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStructure);

                    // A pair with no stored row affects 0 rows and raises the update error. This
                    // method never creates the row; CreateUserConfiguration has to be called
                    // first.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateUserConfiguration);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Shares the save-configuration message with Create, so that message does not tell
                // the two apart.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveUserConfiguration, ex);
            }
        }

        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Removes the settings of one pair. The affected-row count is not checked, so
                    // a pair with nothing stored finishes without an error.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.UserConfiguration.DeleteUserConfiguration);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, idUser);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteUserConfiguration, ex);
            }
        }

        public void DeleteUserConfigurationBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Removes the settings of every user in the system in one call. A system that
                    // has none is not an error, since the count is not checked.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.UserConfiguration.DeleteUserConfigurationBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteUserConfiguration, ex);
            }
        }
    }

    // @endcond
}

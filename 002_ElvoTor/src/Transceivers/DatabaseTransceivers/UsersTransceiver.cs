/*
 * Manages the users of a system, their passwords and their rights through stored procedures. Full
 * user rows go through the shared mUserFieldIndexer, while the password and rights calls read or
 * write a single column. Passwords are stored exactly as handed in and later checked with
 * BCrypt.Verify. Rights travel as a byte array that UserRightsParser converts in both directions.
 * Each call opens and disposes its own connection, and all methods except GetUserPassword turn
 * failures into DatabaseManagerBaseException.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Views.Users;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the User class.
    /// </summary>
    public class UsersTransceiver : TransceiverBase, IUsersTransceiver
    {
        /// <summary>
        /// Used by the queries that return whole user rows: it is passed to ExecuteQuery and then
        /// reads each current row into a User.
        /// </summary>
        private UserFieldIndexer mUserFieldIndexer = new UserFieldIndexer();

        public UsersTransceiver() : base()
        {

        }

        public ObservableCollection<User> GetUsersBySystem(int idSystem)
        {
            // Created before the query, so a system without users gives an empty collection and
            // never null.
            ObservableCollection<User> result = new ObservableCollection<User>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.GetUsersBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mUserFieldIndexer);

                    // The row count is fixed before the loop. Read maps the current row and
                    // NextRow then moves on, so with 2 rows both are read and the cursor ends past
                    // the last one.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mUserFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including one while opening the connection, is wrapped with the
                // load-users message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadUsers, ex);
            }
        }

        /// <summary>
        /// Returns null when the system holds no user with this ID.
        /// </summary>
        public virtual User GetUserByID(int idSystem, int idUser)
        {
            User result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.GetUserByID);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // The user ID is sent under the name id, and the system ID limits the lookup
                    // to that system.
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, idUser);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mUserFieldIndexer);

                    if (queryResult.CountRows() > 0)
                    {
                        // Only the first row is mapped if the procedure returns several.
                        result = mUserFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadUsers, ex);
            }
        }

        /// <summary>
        /// The caller must set user.ID first, because it is sent to the database rather than
        /// assigned by it. The same object is returned unchanged.
        /// </summary>
        public User CreateUser(User user)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.CreateUser);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, user.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, user.ID);
                    cmd.AddParameter("idEmployee", DatabaseParameterFieldType.Integer, user.IDEmployee);
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, user.Name);
                    // Role and status are sent as their byte values, the same encoding UpdateUser
                    // uses.
                    cmd.AddParameter("role", DatabaseParameterFieldType.Byte, (byte)user.Role);
                    cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)user.Status);
                    cmd.AddParameter("notes", DatabaseParameterFieldType.String, user.Notes);
                    cmd.AddParameter("language", DatabaseParameterFieldType.String, user.Language);
                    cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, user.IDCKey);

                    // Exactly one affected row counts as success. Any other count raises the
                    // create-user error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateUser);
                    }
                }

                return user;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Lets that create error through unwrapped; the general catch below only wraps
                // other exceptions, with the save-users message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveUsers, ex);
            }
        }

        /// <summary>
        /// Rewrites every field of the user identified by IDSystem and ID. A pair with no row
        /// affects 0 rows and raises the update-user error instead of creating the user.
        /// </summary>
        public void UpdateUser(User user)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.UpdateUser);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, user.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, user.ID);
                    cmd.AddParameter("idEmployee", DatabaseParameterFieldType.Integer, user.IDEmployee);
                    cmd.AddParameter("name", DatabaseParameterFieldType.String, user.Name);
                    cmd.AddParameter("role", DatabaseParameterFieldType.Byte, (byte)user.Role);
                    cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)user.Status);
                    cmd.AddParameter("notes", DatabaseParameterFieldType.String, user.Notes);
                    cmd.AddParameter("language", DatabaseParameterFieldType.String, user.Language);
                    cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, user.IDCKey);

                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateUser);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveUsers, ex);
            }
        }

        public void DeleteUser(User user)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Only the user's ID is sent; the system ID is not part of this call. The
                    // affected-row count is not checked.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.DeleteUserByID);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, user.ID);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteUsers, ex);
            }
        }

        public void DeleteUsersBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Removes every user of the system in one call. The count is not checked, so a
                    // system without users finishes without an error.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.DeleteUsersBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteUsers, ex);
            }
        }

        /// <summary>
        /// The password comes already hashed with BCrypt and is stored as it is.
        /// </summary>
        public void SetUserPassword(User user, ProtectedString newPassword)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.SetPassword);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, user.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, user.ID);
                    // GetData gives the content held by the ProtectedString, which is bound as a
                    // string parameter and stored unchanged.
                    cmd.AddParameter("password", DatabaseParameterFieldType.String, newPassword.GetData());

                    // Exactly one affected row counts as success. Any other count reuses the
                    // update-user error message.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateUser);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveUsers, ex);
            }
        }

        /// <summary>
        /// The BCrypt hash that SetUserPassword wrote; only the first column of the first row is
        /// read.
        /// </summary>
        public string GetUserPassword(User user)
        {
            // Has no try/catch, so any failure reaches the caller as the original exception and is
            // not wrapped.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.GetPassword);
                // Parameter names come from the USERS constants here, while the other methods use
                // string literals; both must match the names the procedure declares.
                cmd.AddParameter(USERS.IDSYSTEM, DatabaseParameterFieldType.Integer, user.IDSystem);
                cmd.AddParameter(USERS.ID, DatabaseParameterFieldType.Integer, user.ID);
                IDatabaseRows rows = cmd.ExecuteQuery();

                string password = rows.GetString(0);
                rows.Close();
                return password;
            }
        }

        /// <summary>
        /// The stored value is the BCrypt hash that SetUserPassword wrote; a user with none never
        /// authenticates.
        /// </summary>
        public bool AuthenticateUserPassword(User user, ProtectedString password)
        {
            string currentPassword = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.GetPassword);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, user.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, user.ID);

                    // Reads the stored value from the same procedure that GetUserPassword uses,
                    // but with a row check first.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        // The value is taken only if a row came back. Otherwise currentPassword
                        // stays null and the check below handles it.
                        currentPassword = queryResult.GetString(0);
                    }

                    queryResult.Close();
                }

                // Checked before Verify, so a missing user or password gives false instead of
                // passing null to the hash check.
                if (currentPassword == null)
                {
                    return false;
                }

                // Verify takes the salt and cost factor from the stored hash, hashes the given
                // password with them and compares the results. Any exception it throws, such as
                // for a stored value that is not a BCrypt hash, is wrapped as a load-users error
                // below.
                return BCrypt.Net.BCrypt.Verify(password.GetData(), currentPassword);
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadUsers, ex);
            }
        }

        public void SetUserRights(int idUser, UserRightItems items)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.SetUserRights);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, idUser);
                    // DataToRaw turns the rights into one byte array, which is stored as a single
                    // value. The user ID alone selects the row; no system ID is sent.
                    cmd.AddParameter("rights", DatabaseParameterFieldType.ByteArray, UserRightsParser.DataToRaw(items));

                    // Exactly one affected row counts as success. Any other count raises the
                    // update-user error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateUser);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveUsers, ex);
            }
        }

        /// <summary>
        /// A user with no stored rights gets what the parser makes of null.
        /// </summary>
        public UserRightItems GetUserRights(int idUser, UserRole userRole)
        {
            // Stays null when the procedure returns no row, and that null is handed to the parser
            // below.
            byte[] rawRights = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Users.GetUserRights);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, idUser);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        // Only the first column of the first row holds the serialized rights.
                        rawRights = queryResult.GetBytes(0);
                    }

                    queryResult.Close();
                }

                // A fresh object is built from the ID and the role the caller passes; the role is
                // not read from the database. RawToData fills this object, and because it takes
                // the object by ref it can also replace it, so the variable is read again only
                // after the call.
                UserRightItems userRightItems = new UserRightItems(idUser, userRole);
                UserRightsParser.RawToData(rawRights, idUser, userRole, ref userRightItems);

                return userRightItems;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadUsers, ex);
            }
        }
    }

    // @endcond
}

/*
 * Stores encrypted firmware images for a system through stored procedures, opening one connection
 * per call and disposing it when the call ends. Create and update send the same six values built
 * by addEncryptedFirmwareParameters, and both demand exactly one affected row. The only other
 * operation removes every firmware of a system at once. Nothing is read back from the database,
 * and every failure leaves as a DatabaseManagerBaseException with a localized message.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the EncryptedFirmware class.
    /// </summary>
    public class EncryptedFirmwaresTransceiver : TransceiverBase, IEncryptedFirmwaresTransceiver
    {
        public EncryptedFirmwaresTransceiver() : base()
        {

        }

        /// <summary>
        /// A system keeps one firmware of each type, so the system and type identify the row.
        /// </summary>
        public EncryptedFirmware CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.EncryptedFirmwares.CreateEncryptedFirmware);
                    addEncryptedFirmwareParameters(cmd, encryptedFirmware);

                    int numRows = cmd.Execute();
                    // Any count other than 1 raises the create-specific error, which the first
                    // catch below passes on without wrapping it again.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateEncryptedFirmware);
                    }
                }

                // The same object is returned unchanged, because nothing is read back after the
                // insert.
                return encryptedFirmware;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Failures other than the row check, such as connection errors, are wrapped under
                // the general save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveEncryptedFirmwares, ex);
            }
        }

        /// <summary>
        /// Overwrites the firmware of the system and type carried by the object; if no row is
        /// affected, the update-specific error is raised.
        /// </summary>
        public void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.EncryptedFirmwares.UpdateEncryptedFirmware);
                    addEncryptedFirmwareParameters(cmd, encryptedFirmware);

                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateEncryptedFirmware);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveEncryptedFirmwares, ex);
            }
        }

        /// <summary>
        /// Deletes every firmware of the system. The affected-row count is not checked, so a system
        /// with none raises nothing here.
        /// </summary>
        public void DeleteEncryptedFirmwaresBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.EncryptedFirmwares.DeleteEncryptedFirmwaresBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEncryptedFirmwares, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addEncryptedFirmwareParameters(IDatabaseCommand cmd, EncryptedFirmware encryptedFirmware)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, encryptedFirmware.IDSystem);
            // The type enum is narrowed to byte, so its value has to lie in 0 to 255 to be stored
            // intact.
            cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)encryptedFirmware.Type);
            cmd.AddParameter("versionMajor", DatabaseParameterFieldType.Integer, encryptedFirmware.Version.Major);
            cmd.AddParameter("versionMinor", DatabaseParameterFieldType.Integer, encryptedFirmware.Version.Minor);
            cmd.AddParameter("versionStamp", DatabaseParameterFieldType.Integer, encryptedFirmware.Version.Stamp);
            // The firmware image is sent whole as one byte array, next to its three-part version.
            cmd.AddParameter("firmware", DatabaseParameterFieldType.ByteArray, encryptedFirmware.Firmware);
        }
        #endregion
    }

    // @endcond
}

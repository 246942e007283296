/*
 * Loads and saves the single configuration row through stored procedures. GetConfiguration maps
 * the returned row into a Configuration through a cached field indexer. CreateConfiguration and
 * UpdateConfiguration send every column through one shared parameter builder, while narrower
 * methods read or write only the licence custom lock ID or the AA code. Each call opens and
 * disposes its own connection. Writes must affect exactly one row or they raise a
 * DatabaseManagerBaseException, and every other failure is wrapped with a localized load or save
 * message. The indexer is the only state kept between calls, and ResetIndexers replaces it.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Configuration;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Configuration class.
    /// </summary>
    public class ConfigurationTransceiver : TransceiverBase, IConfigurationTransceiver
    {
        /// <summary>
        /// All GetConfiguration calls on this transceiver share this instance until ResetIndexers
        /// swaps in a new one.
        /// </summary>
        private ConfigurationFieldIndexer mConfigurationFieldIndexer = new ConfigurationFieldIndexer();

        public ConfigurationTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns null when the configuration row has not been created.
        /// </summary>
        public Configuration GetConfiguration()
        {
            Configuration result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.GetConfiguration);

                    // The same indexer passed to the query here is the one that reads the row
                    // below, so both steps work with one set of column positions.
                    IDatabaseRows queryResult = cmd.ExecuteQuery(mConfigurationFieldIndexer);

                    // With no rows, Read is never called and null is returned.
                    if (queryResult.CountRows() > 0)
                    {
                        result = mConfigurationFieldIndexer.Read(queryResult);
                    }

                    // Closes the row set before the using block disposes its connection.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadConfiguration, ex);
            }
        }

        public void CreateConfiguration(Configuration configuration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.CreateConfiguration);
                    // Create and update bind an identical parameter list, so a column added to one
                    // is added to both.
                    addConfigurationParameters(cmd, configuration);

                    int numRows = cmd.Execute();
                    // Any count other than exactly one fails. For example, 0 (nothing inserted) or
                    // 2 both raise the create error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateConfiguration);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // This clause has to stay above the general catch. It lets the row-count error
                // reach the caller with its create message instead of being wrapped again as a
                // save error.
                throw ex;
            }
            catch (Exception ex)
            {
                // Failures while connecting, binding or executing arrive here. For example, a null
                // configuration throws a NullReferenceException inside addConfigurationParameters
                // and is wrapped with the save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveConfiguration, ex);
            }
        }

        public void UpdateConfiguration(Configuration configuration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfiguration);
                    addConfigurationParameters(cmd, configuration);

                    // A count of 0 or more than 1 from the update procedure raises the
                    // update-specific error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateConfiguration);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Stops the row-count error from being rewrapped by the general handler below.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveConfiguration, ex);
            }
        }

        /// <summary>
        /// Sends only the licence custom lock ID; the other columns stay as they are.
        /// </summary>
        public void UpdateConfigurationCustomLockID(Configuration configuration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfigurationCustomLockID);
                    // The byte array is bound as it is, with no conversion, and it is the only
                    // parameter sent.
                    cmd.AddParameter("dbLicenseCustomLockID", DatabaseParameterFieldType.ByteArray, configuration.Other.DBLicenseCustomLockID);

                    int numRows = cmd.Execute();
                    // Same exactly-one-row rule as the full update.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateConfiguration);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveConfiguration, ex);
            }
        }

        /// <summary>
        /// Returns null when the configuration row has not been created.
        /// </summary>
        public virtual AACode GetConfigurationAACode()
        {
            AACode result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.GetConfigurationAACode);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    // With no rows the method returns null. Otherwise the byte in the first column
                    // is converted by AACode.FromByte.
                    if (queryResult.CountRows() > 0)
                    {
                        result = AACode.FromByte(queryResult.GetByte(0));
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadConfiguration, ex);
            }
        }

        public void UpdateConfigurationAACode(AACode aaCode)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfigurationAACode);
                    // Value is narrowed to a byte, matching the single byte that
                    // GetConfigurationAACode reads back. In C#'s default unchecked context an int
                    // of 300 would be stored as 44, so only values 0 to 255 round-trip unchanged.
                    cmd.AddParameter("aaCode", DatabaseParameterFieldType.Byte, (byte)aaCode.Value);

                    int numRows = cmd.Execute();
                    // Zero or several affected rows raise the update error, which the next catch
                    // passes on unwrapped.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateConfiguration);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveConfiguration, ex);
            }
        }

        public void DeleteConfiguration()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.DeleteConfiguration);

                    // The affected-row count is not used, so deleting when no configuration row
                    // exists still returns normally.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Unlike the writes above, there is no row-count error to pass through, so every
                // failure is wrapped with the delete message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteConfiguration, ex);
            }
        }

        /// <summary>
        /// A new indexer looks the column positions up again on the next read, as a changed table needs.
        /// </summary>
        public void ResetIndexers()
        {
            // Only later GetConfiguration calls are affected. The discarded indexer is not touched
            // again.
            mConfigurationFieldIndexer = new ConfigurationFieldIndexer();
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addConfigurationParameters(IDatabaseCommand cmd, Configuration configuration)
        {
            // Enum settings are cast to byte to match the Byte parameter type. Parameter names
            // have to match those the create and update procedures declare.
            cmd.AddParameter("timeFormat", DatabaseParameterFieldType.Byte, (byte)configuration.DateTimeSettings.TimeFormat);
            cmd.AddParameter("dateFormat", DatabaseParameterFieldType.Byte, (byte)configuration.DateTimeSettings.DateFormat);
            cmd.AddParameter("allowUserToConfigureDST", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.AllowUserToConfigureDST);
            // Day counts go through unchanged as integers. No range check is made here.
            cmd.AddParameter("handInDefaultDays", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.HandInDefaultDays);
            cmd.AddParameter("employeeValidityDefaultDays", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.EmployeeValidityDefaultDays);
            cmd.AddParameter("defaultKeyValidityMode", DatabaseParameterFieldType.Byte, (byte)configuration.DateTimeSettings.DefaultKeyValidityMode);
            cmd.AddParameter("useScheduleWhenDefaultKeyValidityAlways", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways);
            cmd.AddParameter("companyDataName", DatabaseParameterFieldType.String, configuration.CompanyData.Name);
            cmd.AddParameter("companyDataAddress", DatabaseParameterFieldType.String, configuration.CompanyData.Address);
            cmd.AddParameter("companyDataZipCode", DatabaseParameterFieldType.String, configuration.CompanyData.ZipCode);
            cmd.AddParameter("companyDataCity", DatabaseParameterFieldType.String, configuration.CompanyData.City);
            cmd.AddParameter("companyDataProvince", DatabaseParameterFieldType.String, configuration.CompanyData.Province);
            cmd.AddParameter("companyDataCountry", DatabaseParameterFieldType.String, configuration.CompanyData.Country);
            cmd.AddParameter("companyDataPhone", DatabaseParameterFieldType.String, configuration.CompanyData.Phone);
            cmd.AddParameter("companyDataEmail", DatabaseParameterFieldType.String, configuration.CompanyData.Email);
            // The logo is bound as a raw byte array, so it is stored exactly as the Configuration
            // holds it.
            cmd.AddParameter("companyDataLogo", DatabaseParameterFieldType.ByteArray, configuration.CompanyData.Logo);
            cmd.AddParameter("cKeyApproverEnabled", DatabaseParameterFieldType.Boolean, configuration.CKeyApprover.Enabled);
            cmd.AddParameter("notifyOverdueKeys", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueKeys);
            cmd.AddParameter("notifyOverdueEmployees", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueEmployees);
            cmd.AddParameter("notifyOverdueVisitors", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueVisitors);
            cmd.AddParameter("notifyBackupReminders", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyBackupReminders);
            // The timestamp is passed straight through with no conversion here.
            cmd.AddParameter("lastBackupRemindersGeneratedDateTime", DatabaseParameterFieldType.DateTime, configuration.Notifications.LastBackupRemindersGeneratedDateTime);
            cmd.AddParameter("allowEditingAlternativeMarkings", DatabaseParameterFieldType.Boolean, configuration.Other.AllowEditingAlternativeMarkings);
            cmd.AddParameter("forceToApplyDynamicKeyChangesManually", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToApplyDynamicKeyChangesManually);
            cmd.AddParameter("forceToShowPDOptionOnStart", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToShowPDOptionOnStart);
            cmd.AddParameter("backupPath", DatabaseParameterFieldType.String, configuration.Other.BackupPath);
            cmd.AddParameter("lastCOMPort", DatabaseParameterFieldType.String, configuration.Other.LastCOMPort);
            cmd.AddParameter("licensedMKS", DatabaseParameterFieldType.String, configuration.Other.LicensedMKS);
            // Like the date-time enums, the default lockchart edit mode is stored as one byte.
            cmd.AddParameter("defaultLockchartEditMode", DatabaseParameterFieldType.Byte, (byte)configuration.Other.DefaultLockchartEditMode);
            cmd.AddParameter("automaticallyDeleteAudiTrails", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteAudiTrails);
            cmd.AddParameter("daysToResetAuditTrail", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToResetAuditTrail);
            cmd.AddParameter("automaticallyDeleteLogFiles", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteLogFiles);
            cmd.AddParameter("daysToDeleteLogFiles", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteLogFiles);
            cmd.AddParameter("automaticallyDeleteEvents", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteEvents);
            cmd.AddParameter("daysToDeleteEvents", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteEvents);
            cmd.AddParameter("forceCKeyPinAfterIdle", DatabaseParameterFieldType.Boolean, configuration.Security.ForceCKeyPinAfterIdle);
            // Idle time is sent as an integer in whatever unit the Configuration holds, with no
            // conversion.
            cmd.AddParameter("idleTime", DatabaseParameterFieldType.Integer, configuration.Security.IdleTime);
            cmd.AddParameter("enableOfflineSettings", DatabaseParameterFieldType.Boolean, configuration.Remote.EnableOfflineSettings);
            cmd.AddParameter("heartbeatTime", DatabaseParameterFieldType.Integer, configuration.Remote.HeartbeatTime);
            cmd.AddParameter("offlineRevalidationPeriod", DatabaseParameterFieldType.Integer, configuration.Remote.OfflineRevalidationPeriod);
            cmd.AddParameter("offlineRevalidationsPerKey", DatabaseParameterFieldType.Integer, configuration.Remote.OfflineRevalidationsPerKey);
            // The backup-reminder week is serialized to bytes by a fresh BackupReminderUtils on
            // each call and stored as one binary column.
            cmd.AddParameter("backupRemindersScheduleData", DatabaseParameterFieldType.ByteArray, new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
        }
        #endregion
    }

    // @endcond
}

/*
 * Persists cylinders through stored procedures, with one connection per call. It lists by system,
 * creates, runs a full update or an external-ID-only update, deletes one cylinder or all of a
 * system's cylinders, and runs two bulk position shifts. Create and full update write every column
 * through addCylinderParameters. That method flattens the side A and side B settings, firmware
 * versions, option bytes and list sizes into separate columns and byte arrays. Create and both
 * updates require exactly one affected row and pass their own errors through unwrapped, while
 * deletes and shifts do not check counts. Every other failure becomes a
 * DatabaseManagerBaseException with the cause inside.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Cylinder class.
    /// </summary>
    public class CylindersTransceiver : TransceiverBase, ICylindersTransceiver
    {
        /// <summary>
        /// Shared by the list query: given to ExecuteQuery and then used to read each returned row
        /// into a Cylinder.
        /// </summary>
        private CylinderFieldIndexer mCylinderFieldIndexer = new CylinderFieldIndexer();

        public CylindersTransceiver() : base()
        {

        }

        public ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem)
        {
            // A new collection per call; when the system has no cylinders it is returned empty,
            // never null.
            ObservableCollection<Cylinder> result = new ObservableCollection<Cylinder>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCylinderFieldIndexer);

                    // The count is taken once. Each row is read before NextRow moves on, so with 3
                    // cylinders rows 0, 1 and 2 are read in the order the procedure returns them.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCylinderFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while connecting, querying or reading is reported as the load error
                // with the cause kept inside.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCylinders, ex);
            }
        }

        public Cylinder CreateCylinder(Cylinder cylinder)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.CreateCylinder);
                    // The ID is taken from the cylinder as given; nothing here generates it or
                    // reads it back, and the same object is returned.
                    addCylinderParameters(cmd, cylinder);

                    int numRows = cmd.Execute();
                    // Exactly one affected row is required; 0 or 2 raises the create error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateCylinder);
                    }
                }

                return cylinder;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinders, ex);
            }
        }

        public void UpdateCylinder(Cylinder cylinder)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.UpdateCylinder);
                    // The full row is sent from the object, so every field, including option bytes
                    // and list sizes, is written as currently held in memory.
                    addCylinderParameters(cmd, cylinder);

                    int numRows = cmd.Execute();
                    // A count of 0 or of more than 1 raises the update error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateCylinder);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinders, ex);
            }
        }

        public void DeleteCylinder(Cylinder cylinder)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.DeleteCylinder);
                    // Only IDSystem and ID are sent; no other field of the cylinder is read.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, cylinder.ID);

                    // The row count is ignored, so deleting a cylinder that is already gone is not
                    // an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCylinders, ex);
            }
        }

        public void DeleteCylindersBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.DeleteCylindersBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // No count check; a system without cylinders deletes nothing and raises no
                    // error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCylinders, ex);
            }
        }

        public void UpdateCylinderExternalID(Cylinder cylinder)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.UpdateCylinderExternalID);
                    // Only the two keys and IDExternal are sent, so none of the cylinder's other
                    // fields are read or sent.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, cylinder.ID);
                    cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, cylinder.IDExternal);

                    // The same one-row rule applies as in the full update, and a mismatch reports
                    // the same update error message.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateCylinder);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Other failures are reported as the save error, shared with create and the full
                // update.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinders, ex);
            }
        }

        /// <summary>
        /// Adds offset to the position of every cylinder of the system at fromPosition or after.
        /// </summary>
        public void MoveCylinderPositions(int idSystem, int fromPosition, int offset)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Only the three integers are sent. The sign of offset and the value of
                    // fromPosition are not checked, and the row count is ignored, so a shift that
                    // matches no cylinders succeeds silently.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.MoveCylinders);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("fromPosition", DatabaseParameterFieldType.Integer, fromPosition);
                    cmd.AddParameter("offset", DatabaseParameterFieldType.Integer, offset);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Reported as the save error, like the other write methods.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinders, ex);
            }
        }

        /// <summary>
        /// Moves the same cylinders as MoveCylinderPositions, walking them in the opposite order.
        /// </summary>
        public void MoveCylinderPositionsInversed(int idSystem, int fromPosition, int offset)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // It takes the same three values as MoveCylinderPositions and differs only in
                    // the stored procedure it runs; choosing between the two is left to the
                    // caller.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.MoveCylindersInversed);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("fromPosition", DatabaseParameterFieldType.Integer, fromPosition);
                    cmd.AddParameter("offset", DatabaseParameterFieldType.Integer, offset);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinders, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCylinderParameters(IDatabaseCommand cmd, Cylinder cylinder)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, cylinder.ID);
            // IDExternal, the two lengths, lock type and notes are sent without a size, while
            // name, second name, the markings, article number and color carry their limits from
            // DataModelSizes.Cylinders.
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, cylinder.IDExternal);
            cmd.AddParameter("idCylinderGroup", DatabaseParameterFieldType.Integer, cylinder.IDCylinderGroup);
            // Position is written as held on the object; the shift methods do not update objects
            // in memory, so a cylinder loaded before a shift still carries its old position here.
            cmd.AddParameter("position", DatabaseParameterFieldType.Integer, cylinder.Position);
            cmd.AddParameter("accessesIndex", DatabaseParameterFieldType.Integer, cylinder.AccessesIndex);
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Name, cylinder.Name);
            cmd.AddParameter("secondName", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.SecondName, cylinder.SecondName);
            cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Marking, cylinder.Marking);
            cmd.AddParameter("altMarking", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.AltMarking, cylinder.AltMarking);
            cmd.AddParameter("articleNumber", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.ArticleNumber, cylinder.ArticleNumber);
            cmd.AddParameter("color", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Color, cylinder.Color);
            cmd.AddParameter("lengthA", DatabaseParameterFieldType.String, cylinder.LengthA);
            cmd.AddParameter("lengthB", DatabaseParameterFieldType.String, cylinder.LengthB);
            cmd.AddParameter("lockType", DatabaseParameterFieldType.String, cylinder.LockType);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, cylinder.Notes);
            cmd.AddParameter("cylQuantity", DatabaseParameterFieldType.Integer, cylinder.CylQuantity);
            // Type, Status, CreationMode, CLIQFCode, both programmed modes and JobElementStatus
            // are stored as the numeric byte values of their enums, so the stored data follows
            // each enum's numbering.
            cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)cylinder.Type);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)cylinder.Status);
            cmd.AddParameter("creationMode", DatabaseParameterFieldType.Byte, (byte)cylinder.CreationMode);
            // The two flags are sent as Boolean parameters.
            cmd.AddParameter("groupSIDWrong", DatabaseParameterFieldType.Boolean, cylinder.GroupSIDWrong);
            cmd.AddParameter("updateAccessesOnImport", DatabaseParameterFieldType.Boolean, cylinder.UpdateAccessesOnImport);
            cmd.AddParameter("asicVersion", DatabaseParameterFieldType.Byte, cylinder.ASICVersion);
            cmd.AddParameter("cliqfCode", DatabaseParameterFieldType.Byte, (byte)cylinder.CLIQFCode);
            // Each group and UID setting is kept once per side, A and B, in its own integer
            // column.
            cmd.AddParameter("brisaniaGroupA", DatabaseParameterFieldType.Integer, cylinder.BRISANIAGroupA);
            cmd.AddParameter("brisaniaGroupB", DatabaseParameterFieldType.Integer, cylinder.BRISANIAGroupB);
            cmd.AddParameter("cliqGroupA", DatabaseParameterFieldType.Integer, cylinder.CLIQGroupA);
            cmd.AddParameter("cliqGroupB", DatabaseParameterFieldType.Integer, cylinder.CLIQGroupB);
            cmd.AddParameter("cliquida", DatabaseParameterFieldType.Integer, cylinder.CLIQUIDA);
            cmd.AddParameter("cliquidb", DatabaseParameterFieldType.Integer, cylinder.CLIQUIDB);
            cmd.AddParameter("programmedModeA", DatabaseParameterFieldType.Byte, (byte)cylinder.ProgrammedModeA);
            cmd.AddParameter("programmedModeB", DatabaseParameterFieldType.Byte, (byte)cylinder.ProgrammedModeB);
            // The option bytes are read from the A and B option objects. If either object is null,
            // the property read throws inside the try, and the caller gets the save or update-path
            // error rather than a null-reference exception.
            cmd.AddParameter("cOptionsA", DatabaseParameterFieldType.ByteArray, cylinder.COptionsA.COptions);
            cmd.AddParameter("cOptionsB", DatabaseParameterFieldType.ByteArray, cylinder.COptionsB.COptions);
            // Each side's firmware version becomes three integer columns; a side A version of
            // major 3, minor 1 and stamp 42 is written as 3, 1 and 42, and side B is written the
            // same way.
            cmd.AddParameter("firmwareVersionAMajor", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Major);
            cmd.AddParameter("firmwareVersionAMinor", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Minor);
            cmd.AddParameter("firmwareVersionAStamp", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Stamp);
            cmd.AddParameter("firmwareVersionBMajor", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Major);
            cmd.AddParameter("firmwareVersionBMinor", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Minor);
            cmd.AddParameter("firmwareVersionBStamp", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Stamp);
            // Each side's list sizes are serialized by GetBytes on that side's object and sent as
            // a byte array. A null list-sizes object throws inside the try and surfaces as the
            // wrapped save error.
            cmd.AddParameter("listSizesA", DatabaseParameterFieldType.ByteArray, cylinder.ListSizesA.GetBytes());
            cmd.AddParameter("listSizesB", DatabaseParameterFieldType.ByteArray, cylinder.ListSizesB.GetBytes());
            cmd.AddParameter("jobElementStatus", DatabaseParameterFieldType.Byte, (byte)cylinder.JobElementStatus);
            // The time is written as held on the object; nothing here sets it to the current time.
            cmd.AddParameter("lastAuditTrailSavingDateTime", DatabaseParameterFieldType.DateTime, cylinder.LastAuditTrailSavingDateTime);
        }
        #endregion
    }

    // @endcond
}

/*
 * Database update 1140 goes through every system and rewrites the access records of key lines, key
 * groups and electronic keys that the checks below flag, or creates them where none exist. For
 * each system, Execute loads the key lines, key groups, electronic keys, cylinders, cylinder
 * groups and access records. It then decides key by key whether to pass that key to
 * computeEntriesAccesses. That method builds a full replacement record, asking
 * CheckNewElectronicKeyDefault for each cylinder whether to keep the stored entry or put in a
 * default, and writes it with the create or update stored procedure. The system's list of access
 * records is passed to both of those helpers and grows each time a record is created.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// The attribute carries the update number and its description. The class keeps no fields, so
    /// all working data lives in locals of Execute and in the arguments handed to the helpers.
    /// </summary>
    [DBUpdateInformation(1140, "Update wrong accesses from Lockchart")]
    public class DBUpdate_1140 : DBUpdateBase
    {

        #region Constructors

        /// <summary>
        /// Nothing is set up here; all the work runs in Execute against the connection it is given.
        /// </summary>
        public DBUpdate_1140()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Repairs the lock chart one system at a time. Key lines are handled first, then key
        /// groups, then electronic keys, because group and key entries are compared with the
        /// key-line entry of the same key line, and electronic keys copy from their key group's
        /// entry. Every decision reads the access records loaded at the start of each system.
        /// Records rewritten during the pass are not added back to that list, so later keys in the
        /// same system still see the stored state from before the pass. Newly created records are
        /// added to it.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Each row of the system table is read as the system ID in column 0 and its name in
            // column 1.
            IDatabaseRows rows = connection.CreateQuery(DBTableNames.GetSystems()).ExecuteQuery();

            // The count is taken first because the loop below moves the reader itself with NextRow
            // instead of testing for more rows.
            int qty = rows.CountRows();

            // System IDs are buffered so the system reader can be closed before any per-system
            // command is created on the same connection.
            List<int> IDSystems = new();

            for (int i = 0; i < qty; ++i)
            {
                // The current row is read before NextRow is called, so the reader must already sit
                // on the first row after ExecuteQuery. With zero systems the loop body never runs
                // and Execute does nothing.
                int IDSystem = rows.GetInteger(0);
                string name = rows.GetString(1).Trim();

                IDSystems.Add(IDSystem);

                rows.NextRow();
            }

            // The reader is closed here, after all IDs are buffered and before the first
            // per-system query.
            rows.Close();

            // qty is reused; from here on it counts the buffered system IDs, not rows.
            qty = IDSystems.Count;

            // Systems are handled one at a time. Each pass builds fresh lists, so no key, cylinder
            // or access record from one system can be matched while another system is processed.
            for (int k = 0; k < qty; ++k)
            {
                int IDSystem = IDSystems[k];
                if(IDSystem == 1339)
                {
                    System.Console.Write("");
                }


                #region Key lines

                // The indexer is given to ExecuteQuery and then turns the current row into a
                // KeyLine. Each load block below uses the same pairing with its own indexer type.
                KeyLineFieldIndexer fieldKeyLineIndexer = new();
                List<KeyLine> keyLines = new();
                List<KeyLine> keyLinesOld = new(keyLines);

                // Each load here and below follows one pattern: a stored procedure filtered by
                // IDSystem, a row count, one Read per row followed by NextRow, then Close.
                IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                IDatabaseCommand param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, IDSystem);
                IDatabaseRows rowsKeyLine = cmd.ExecuteQuery(fieldKeyLineIndexer);

                int qtyKeyLines = rowsKeyLine.CountRows();

                // The loop runs from 1 to the count inclusive, once per row. The index only counts
                // passes.
                for (int i = 1; i <= qtyKeyLines; ++i)
                {
                    KeyLine value = fieldKeyLineIndexer.Read(rowsKeyLine);
                    keyLines.Add(value);

                    rowsKeyLine.NextRow();
                }

                rowsKeyLine.Close();

                #endregion


                #region Key groups

                // Key groups carry IDKeyLine. The key-group pass uses it to reach the record of
                // the key line the group belongs to.
                KeyGroupFieldIndexer fieldKeyGroupIndexer = new();
                List<KeyGroup> keyGroups = new();

                cmd = connection.CreateCommand(StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, IDSystem);
                IDatabaseRows rowsKeyGroup = cmd.ExecuteQuery(fieldKeyGroupIndexer);

                int qtyKeyGroups = rowsKeyGroup.CountRows();

                for (int i = 1; i <= qtyKeyGroups; ++i)
                {
                    KeyGroup value = fieldKeyGroupIndexer.Read(rowsKeyGroup);
                    keyGroups.Add(value);

                    rowsKeyGroup.NextRow();
                }

                rowsKeyGroup.Close();

                #endregion


                #region Electronic keys

                // Electronic keys carry IDKeyLine, IDKeyGroup and DeviceType. All three are
                // forwarded to computeEntriesAccesses, which copies cylinder values from the key
                // group's record.
                ElectronicKeyFieldIndexer fieldElectronicKeyIndexer = new();
                List<ElectronicKey> electronicKeys = new();

                cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, IDSystem);
                IDatabaseRows rowsElectronicKey = cmd.ExecuteQuery(fieldElectronicKeyIndexer);

                int qtyElectronicKeys = rowsElectronicKey.CountRows();

                for (int i = 1; i <= qtyElectronicKeys; ++i)
                {
                    ElectronicKey value = fieldElectronicKeyIndexer.Read(rowsElectronicKey);
                    electronicKeys.Add(value);

                    rowsElectronicKey.NextRow();
                }

                rowsElectronicKey.Close();

                #endregion


                #region Cylinders

                // Each cylinder has a Type and an AccessesIndex. The index is the slot in an
                // access record that holds that cylinder's pair of values.
                CylinderFieldIndexer fieldCylinderIndexer = new();
                List<Cylinder> cylinders = new();

                cmd = connection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, IDSystem);
                IDatabaseRows rowsCylinder = cmd.ExecuteQuery(fieldCylinderIndexer);

                int qtyCylinders = rowsCylinder.CountRows();

                for (int i = 1; i <= qtyCylinders; ++i)
                {
                    Cylinder value = fieldCylinderIndexer.Read(rowsCylinder);
                    cylinders.Add(value);

                    rowsCylinder.NextRow();
                }

                rowsCylinder.Close();

                #endregion


                #region Cylinder groups

                // Cylinder groups also own an AccessesIndex slot. Their CylinderQty decides
                // whether a rebuilt slot becomes ON or empty.
                CylinderGroupFieldIndexer fieldCylinderGroupIndexer = new();
                List<CylinderGroup> cylinderGroups = new();

                cmd = connection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, IDSystem);
                IDatabaseRows rowsCylinderGroup = cmd.ExecuteQuery(fieldCylinderGroupIndexer);

                int qtyCylinderGroups = rowsCylinderGroup.CountRows();

                for (int i = 1; i <= qtyCylinderGroups; ++i)
                {
                    CylinderGroup value = fieldCylinderGroupIndexer.Read(rowsCylinderGroup);
                    cylinderGroups.Add(value);

                    rowsCylinderGroup.NextRow();
                }

                rowsCylinderGroup.Close();

                #endregion


                #region Accesses

                // Records of all three key types for this system share one list, so every lookup
                // below matches on both IDKey and KeyType.
                AccessesFieldIndexer fieldAccessIndexer = new();
                List<Accesses> accesses = new();

                cmd = connection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, IDSystem);
                IDatabaseRows rowAccess = cmd.ExecuteQuery(fieldAccessIndexer);

                int qtyAccesses = rowAccess.CountRows();

                for (int i = 1; i <= qtyAccesses; ++i)
                {
                    Accesses value = fieldAccessIndexer.Read(rowAccess);
                    accesses.Add(value);

                    rowAccess.NextRow();
                }

                rowAccess.Close();

                #endregion

                // There is one flag per key kind, reset for each key. Each flag records whether
                // the cylinder-group scan already rebuilt the key, so the per-cylinder scan can be
                // skipped.
                bool found = false;
                bool found2 = false;
                bool found3 = false;

                #region Key lines
                
                // Each key line is rebuilt at most once: at the first cylinder group that flags it
                // or, failing that, at the first cylinder that flags it.
                foreach (KeyLine keyLine in keyLines)
                {

                    found = false;

                    // Only the record of this key line's own type is accepted. A key group or
                    // electronic key with the same numeric ID does not match.
                    Accesses acc = accesses.Find(x => (x.ID.IDKey == keyLine.ID) && (x.ID.KeyType == AccessesKeyType.KeyLine));

                    // A key line with no record gets one built from defaults.
                    // computeEntriesAccesses appends it to accesses, so key groups and electronic
                    // keys of this key line can find it later in this same system.
                    if (acc == null)
                    {
                        computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, cylinderGroups, cylinders, connection);
                        continue;
                    }

                    foreach (CylinderGroup cylinderGroup in cylinderGroups)
                    {
                        // GetAccess returns the pair (A, B) stored at the group's slot of this key
                        // line's record.
                        AccessTypes access = acc.GetAccess(cylinderGroup.AccessesIndex);

                        // Empty slots on a key line are never flagged. computeEntriesAccesses also
                        // copies them through unchanged when it rebuilds a key line.
                        if (access.IsEmpty() == true)
                        {
                            continue;
                        }

                        // At a group that has cylinders, only the pair (Disabled, None) passes and
                        // the scan moves on. For example, (ON, None) at a group with CylinderQty 3
                        // rebuilds the key line and ends the scan.
                        if (cylinderGroup.CylinderQty > 0)
                        {
                            if((access.A == AccessType.Disabled) && (access.B == AccessType.None))
                            {
                                continue;
                            }

                            computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, cylinderGroups, cylinders, connection);
                            found = true;
                            break;
                        }
                        else if((access.A != AccessType.None) || (access.B != AccessType.None))
                        {
                            // At a group with no cylinders, any side other than None flags the
                            // key. The rebuild then sets that slot to empty, because CylinderQty
                            // is 0.
                            computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, cylinderGroups, cylinders, connection);
                            found = true;
                            break;
                        }
                    }

                    // This is reached only when no cylinder group flagged the key line. Each
                    // cylinder's slot is then compared with the defaults for its type.
                    if (found == false)
                    {
                        foreach (Cylinder cylinder in cylinders)
                        {
                            // Empty cylinder slots are skipped here as well.
                            // CheckNewElectronicKeyDefault would also return false for them on a
                            // key line.
                            if (acc.GetAccess(cylinder.AccessesIndex).IsEmpty() == true)
                            {
                                continue;
                            }

                            // No device type is passed, because for a key line the accepted
                            // electronic-side value is OFF alone.
                            if (CheckNewElectronicKeyDefault(acc, accesses, keyLine.ID, AccessesKeyType.KeyLine, cylinder, KeyDeviceType.None) == true)
                            {
                                computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, cylinderGroups, cylinders, connection);
                                break;
                            }
                        }
                    }
                }

                #endregion

                #region Key groups

                // Key groups use the same two stages as key lines. Unlike the key-line pass, the
                // cylinder-group scan here has no IsEmpty test first.
                foreach (KeyGroup keyGroup in keyGroups)
                {
                    found2 = false;

                    // A missing key-group record is created below. The electronic-key pass depends
                    // on that, since it copies values from the group record.
                    Accesses acc = accesses.Find(x => (x.ID.IDKey == keyGroup.ID) && (x.ID.KeyType == AccessesKeyType.KeyGroup));

                    if (acc == null)
                    {
                        // The key line passed is the group's IDKeyLine. Every slot that is empty
                        // in that key line's record is made empty in the group's new record too.
                        computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, cylinderGroups, cylinders, connection);
                        continue;
                    }

                    foreach (CylinderGroup cylinderGroup in cylinderGroups)
                    {
                        // Every slot is judged only by the two conditions below: with cylinders it
                        // must be (Disabled, None); without cylinders both sides must be None.
                        AccessTypes access = acc.GetAccess(cylinderGroup.AccessesIndex);

                        if (cylinderGroup.CylinderQty > 0)
                        {
                            if ((access.A == AccessType.Disabled) && (access.B == AccessType.None))
                            {
                                continue;
                            }

                            computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, cylinderGroups, cylinders, connection);
                            found2 = true;
                            break;
                        }
                        else if ((access.A != AccessType.None) || (access.B != AccessType.None))
                        {
                            computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, cylinderGroups, cylinders, connection);
                            found2 = true;
                            break;
                        }
                    }

                    // If no group slot flagged this key group, each cylinder is checked. The first
                    // flagged cylinder triggers one rebuild and the loop stops.
                    if (found2 == false)
                    {
                        foreach (Cylinder cylinder in cylinders)
                        {
                            // Giving the group's IDKeyLine lets the check read the key line's
                            // entry for the same cylinder. When that entry is empty, the group is
                            // flagged only if its own entry is not empty.
                            if (CheckNewElectronicKeyDefault(acc, accesses, keyGroup.IDKeyLine, AccessesKeyType.KeyGroup, cylinder, KeyDeviceType.None) == true)
                            {
                                computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, cylinderGroups, cylinders, connection);
                                break;
                            }
                        }
                    }
                }

                #endregion

                #region Electronic keys

                // Electronic keys come last. By now the key-group pass has created a record for
                // every key group of this system that lacked one.
                foreach (ElectronicKey electronicKey in electronicKeys)
                {

                    found3 = false;

                    // Only records typed ElectronicKey match, so a key group with the same ID is
                    // never taken for this key.
                    Accesses acc = accesses.Find(x => (x.ID.IDKey == electronicKey.ID) && (x.ID.KeyType == AccessesKeyType.ElectronicKey));

                    if (acc == null)
                    {
                        // The device type and key-group ID go along, so that cylinder slots can be
                        // filled from the key group's record at the same index.
                        computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, cylinderGroups, cylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                        continue;
                    }

                    foreach (CylinderGroup cylinderGroup in cylinderGroups)
                    {
                        // As in the key-group pass, the stored pair is judged directly, without an
                        // IsEmpty test first.
                        AccessTypes access = acc.GetAccess(cylinderGroup.AccessesIndex);

                        if (cylinderGroup.CylinderQty > 0)
                        {
                            if ((access.A == AccessType.Disabled) && (access.B == AccessType.None))
                            {
                                continue;
                            }

                            computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, cylinderGroups, cylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                            found3 = true;
                            break;
                        }
                        else if ((access.A != AccessType.None) || (access.B != AccessType.None))
                        {
                            computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, cylinderGroups, cylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                            found3 = true;
                            break;
                        }
                    }

                    // If no group slot flagged this electronic key, its cylinders are checked one
                    // by one.
                    if (found3 == false)
                    {
                        foreach (Cylinder cylinder in cylinders)
                        {
                            // The check is called with AccessesKeyType.KeyGroup, so it takes the
                            // non-key-line branch. It consults the key line's entry and, for a
                            // DynamicKey device, accepts values from the longer default list.
                            if (CheckNewElectronicKeyDefault(acc, accesses, electronicKey.IDKeyLine, AccessesKeyType.KeyGroup, cylinder, electronicKey.DeviceType) == true)
                            {
                                computeEntriesAccesses(acc, accesses, IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, cylinderGroups, cylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                break;
                            }
                        }
                    }
                }

                #endregion

            }
        }

        /// <summary>
        /// Converts the record's access values into the byte array stored in the data column. It
        /// casts each enum value to byte, one byte per value, in the same order.
        /// </summary>
        private byte[] DBAccessTypeToByte(AccessType[] AccessData)
        {
            int qty = AccessData.Length;

            byte[] ret = new byte[qty];

            for (int i = 0; i < qty; i++)
            {
                ret[i] = (byte)AccessData[i];
            }

            return ret;
        }

        /// <summary>
        /// Returns true when one cylinder's entry in a key's record should be replaced. For
        /// non-key-line keys it first defers to the key line's entry. It then compares the pair
        /// with a per-type pattern: a side marked E in the type name must be in the default set, a
        /// side marked M must be Disabled, and a side marked _ must be None.
        /// </summary>
        private bool CheckNewElectronicKeyDefault(Accesses accesses, List<Accesses> keyLinesAccesses, int KeyLineID, AccessesKeyType KeyType, Cylinder Cylinder, KeyDeviceType KeyDeviceType)
        {
            int IDSystem = accesses.IDSystem;
            // Access is this key's own pair at the cylinder's slot. Every comparison below reads
            // it.
            AccessTypes Access = accesses.GetAccess(Cylinder.AccessesIndex);

            if (KeyType == AccessesKeyType.KeyLine)
            {
                // An empty slot on a key line is left as it is, and no type pattern is applied to
                // it.
                if (accesses.GetAccess(Cylinder.AccessesIndex).IsEmpty())
                {
                    return false;
                }
            }
            else
            {
                // The key line's record is looked up by the same predicate twice. If it is absent,
                // the method goes straight to the type comparison.
                if (keyLinesAccesses.Find(x => (x.ID.IDKey == KeyLineID) && (x.ID.KeyType == AccessesKeyType.KeyLine)) != null)
                {
                    if (keyLinesAccesses.Find(x => (x.ID.IDKey == KeyLineID) && (x.ID.KeyType == AccessesKeyType.KeyLine)).GetAccess(Cylinder.AccessesIndex).IsEmpty())
                    {
                        // When the key line leaves this cylinder empty, any value in the key's own
                        // slot flags it. For example, a group entry (OFF, None) under an empty
                        // key-line slot returns true, and the rebuild clears it to empty.
                        if (Access.IsEmpty())
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }

            // The accepted electronic-side values depend on key kind and device type. They are
            // used only through Contains below.
            List<AccessType> Lock_DefaultAccess = new();

            if (KeyType == AccessesKeyType.KeyLine)
            {
                // For a key line, OFF is the only accepted electronic-side value.
                Lock_DefaultAccess = new() { AccessType.OFF };
            }
            else
            {
                if (KeyDeviceType == KeyDeviceType.DynamicKey)
                {
                    // For a DynamicKey the list is used as a set of accepted values. Contains only
                    // tests membership, so entries that appear more than once change nothing.
                    Lock_DefaultAccess = new() { AccessType.OFF_ON, AccessType.OFF_ON, AccessType.OFF_OFF, AccessType.OFF_ON, AccessType.OFF_OFF_OFF, AccessType.OFF_ON_OFF, AccessType.OFF_OFF_ON, AccessType.OFF_ON_ON, AccessType.OFF_OFF, AccessType.OFF_ON, AccessType.OFF_OFF_OFF, AccessType.OFF_ON_OFF, AccessType.OFF_OFF_ON, AccessType.OFF_ON_ON, AccessType.OFF_OFF_ON, AccessType.OFF_ON_ON };
                }
                else
                {
                    // Other keys accept only OFF. The four entries are the same value.
                    Lock_DefaultAccess = new() { AccessType.OFF, AccessType.OFF, AccessType.OFF, AccessType.OFF };
                }
            }

            switch (Cylinder.Type)
            {
                case CylinderType.EE:
                    {
                        // Both sides must be accepted values. Example: with the key-line set
                        // {OFF}, (OFF, OFF) passes, while (OFF, ON) returns true because B is not
                        // in the set.
                        if (!Lock_DefaultAccess.Contains(Access.A) || !Lock_DefaultAccess.Contains(Access.B))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType.EM:
                    {
                        // Side A must be an accepted value and side B must be exactly Disabled.
                        // For example, (OFF, None) returns true.
                        if (!Lock_DefaultAccess.Contains(Access.A) || (Access.B != AccessType.Disabled))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType.E_:
                    {
                        // Side A must be an accepted value and side B must be None. (OFF,
                        // Disabled) returns true.
                        if (!Lock_DefaultAccess.Contains(Access.A) || (Access.B != AccessType.None))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType.ME:
                    {
                        // This mirrors EM: A must be Disabled and B must be an accepted value.
                        if ((Access.A != AccessType.Disabled) || !Lock_DefaultAccess.Contains(Access.B))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType.MM:
                    {
                        // Neither side is compared with the default set. Only (Disabled, Disabled)
                        // passes.
                        if ((Access.A != AccessType.Disabled) || (Access.B != AccessType.Disabled))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType.M_:
                    {
                        // Only (Disabled, None) passes.
                        if ((Access.A != AccessType.Disabled) || (Access.B != AccessType.None))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType._E:
                    {
                        // This mirrors E_: A must be None and B must be an accepted value.
                        if ((Access.A != AccessType.None) || !Lock_DefaultAccess.Contains(Access.B))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType._M:
                    {
                        // Only (None, Disabled) passes.
                        if ((Access.A != AccessType.None) || (Access.B != AccessType.Disabled))
                        {
                            return true;
                        }

                        break;
                    }


                case CylinderType.None:
                    {
                        // A cylinder without a type passes only with both sides None.
                        if ((Access.A != AccessType.None) || (Access.B != AccessType.None))
                        {
                            return true;
                        }

                        break;
                    }


                default:
                    {
                        // Any type not listed above is held to the same (None, None) rule as
                        // CylinderType.None.
                        if ((Access.A != AccessType.None) || (Access.B != AccessType.None))
                        {
                            return true;
                        }

                        break;
                    }
            }

            // Leaving the switch means the pair already fits its type's pattern, so this cylinder
            // does not call for a rebuild.
            return false;
        }

        /// <summary>
        /// Builds a complete record for one key and stores it. A null ExistingEntires means insert;
        /// otherwise the existing row is updated. Each cylinder slot is either freshly computed or
        /// copied from the stored record, as CheckNewElectronicKeyDefault decides. KeyGroupId is
        /// used only for electronic keys, to copy values from the group's record.
        /// </summary>
        private void computeEntriesAccesses(Accesses ExistingEntires, List<Accesses> KeyLinesAccesses, int IDSystem, AccessesKeyType KeyType, int KeyID, int KeyLineID, List<CylinderGroup> CylinderGroups, List<Cylinder> Cylinders, IDatabaseConnection conn, KeyDeviceType KeyDeviceType = KeyDeviceType.None, int KeyGroupId = 0)
        {
            Accesses NewAccess = new Accesses();

            if (ExistingEntires != null)
            {
                // Identity and FirstIndex come from the stored record, so the update below
                // addresses the same row.
                NewAccess.IDSystem = ExistingEntires.IDSystem;
                NewAccess.ID.IDKey = ExistingEntires.ID.IDKey;
                NewAccess.ID.KeyType = ExistingEntires.ID.KeyType;
                NewAccess.FirstIndex = ExistingEntires.FirstIndex;
            }
            else
            {
                // A new record takes its identity from the arguments and starts with FirstIndex 1.
                NewAccess.IDSystem = IDSystem;
                NewAccess.ID.IDKey = KeyID;
                NewAccess.ID.KeyType = KeyType;
                NewAccess.FirstIndex = 1;
            }


            int Qty = CylinderGroups.Count;

            // Every slot used by a cylinder group or cylinder starts empty. A slot that no later
            // branch sets stays empty, such as a dynamic-key copy whose group side is neither ON
            // nor OFF.
            foreach (CylinderGroup CylinderGroup in CylinderGroups)
            {
                NewAccess.SetAccess(CylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
            }
            foreach (Cylinder Cylinder in Cylinders)
            {
                NewAccess.SetAccess(Cylinder.AccessesIndex, AccessTypes.GetEmpty());
            }

            // This is the electronic-side value given to key lines and key groups when a cylinder
            // slot is recomputed: OFF, or OFF_OFF when the device type is DynamicKey.
            AccessType Lock_DefaultAccess = AccessType.OFF;

            if (KeyDeviceType == KeyDeviceType.DynamicKey)
            {
                Lock_DefaultAccess = AccessType.OFF_OFF;
            }


            foreach (CylinderGroup CylinderGroup in CylinderGroups)
            {
                // For a key line with a stored record, empty group slots are carried over as
                // stored and are not recomputed.
                if ((KeyType == AccessesKeyType.KeyLine) && (ExistingEntires != null))
                {
                    if (ExistingEntires.GetAccess(CylinderGroup.AccessesIndex).IsEmpty())
                    {
                        NewAccess.SetAccess(CylinderGroup.AccessesIndex, ExistingEntires.GetAccess(CylinderGroup.AccessesIndex));
                        continue;
                    }
                }

                // For key groups and electronic keys, the key line's slot gates each slot: empty
                // there means empty here. The key line's record has to be in the list, because
                // GetAccess is called directly on the Find result.
                if (KeyType != AccessesKeyType.KeyLine)
                {
                    if (KeyLinesAccesses.Find(x => x.ID.IDKey == KeyLineID && x.ID.KeyType == AccessesKeyType.KeyLine).GetAccess(CylinderGroup.AccessesIndex).IsEmpty())
                    {
                        NewAccess.SetAccess(CylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                        continue;
                    }
                }

                // A group slot that is recomputed becomes ON if the group has at least one
                // cylinder, otherwise empty. Stored group values are never kept here, apart from
                // the empty key-line slots above.
                if (CylinderGroup.CylinderQty > 0)
                {
                    NewAccess.SetAccess(CylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.ON));
                }
                else
                {
                    NewAccess.SetAccess(CylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                }

            }

            foreach (Cylinder Cylinder in Cylinders)
            {
                // The same carry-over of empty key-line slots applies to cylinders.
                if ((KeyType == AccessesKeyType.KeyLine) && (ExistingEntires != null))
                {
                    if (ExistingEntires.GetAccess(Cylinder.AccessesIndex).IsEmpty())
                    {
                        NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                        continue;
                    }
                }

                // The same key-line gate applies to cylinder slots of key groups and electronic
                // keys.
                if (KeyType != AccessesKeyType.KeyLine)
                {
                    if (KeyLinesAccesses.Find(x => x.ID.IDKey == KeyLineID && x.ID.KeyType == AccessesKeyType.KeyLine).GetAccess(Cylinder.AccessesIndex).IsEmpty())
                    {
                        NewAccess.SetAccess(Cylinder.AccessesIndex, AccessTypes.GetEmpty());
                        continue;
                    }
                }

                // For each type, the slot is recomputed when there is no stored record or the
                // check flags it. Otherwise the stored pair is kept as it is.
                switch (Cylinder.Type)
                {
                    case CylinderType.E_:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    // Electronic keys copy from their key group's record at the
                                    // same slot. A key-group record with KeyGroupId has to be in
                                    // the list.
                                    AccessTypes ExistingAccess = KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex);

                                    // For DynamicKey only side A is translated, with B set to
                                    // None: ON becomes ON_ON and OFF becomes OFF_OFF. Any other A
                                    // leaves the slot empty from the initial pass.
                                    if (KeyDeviceType == KeyDeviceType.DynamicKey)
                                    {
                                        if (ExistingAccess.A == AccessType.ON)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.None));
                                        }
                                        if (ExistingAccess.A == AccessType.OFF)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.None));
                                        }
                                    }
                                    else
                                    {
                                        // Keys that are not DynamicKey take the group's pair
                                        // unchanged.
                                        NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingAccess);
                                    }
                                }
                                else
                                {
                                    // Key lines and key groups get the default on side A and None
                                    // on side B.
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(Lock_DefaultAccess, AccessType.None));
                                }
                            }
                            else
                            {
                                // The stored pair is kept because the check found nothing to
                                // replace.
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // This mirrors E_, with side B doing the work. Example: a dynamic key whose
                    // group has B = OFF gets (None, OFF_OFF).
                    case CylinderType._E:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    AccessTypes ExistingAccess = KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex);

                                    if (KeyDeviceType == KeyDeviceType.DynamicKey)
                                    {
                                        if (ExistingAccess.B == AccessType.ON)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.ON_ON));
                                        }
                                        if (ExistingAccess.B == AccessType.OFF)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.OFF_OFF));
                                        }
                                    }
                                    else
                                    {
                                        NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingAccess);
                                    }
                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.None, Lock_DefaultAccess));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // This is like E_, but side B of the result is Disabled instead of None.
                    case CylinderType.EM:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    AccessTypes ExistingAccess = KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex);

                                    if (KeyDeviceType == KeyDeviceType.DynamicKey)
                                    {
                                        if (ExistingAccess.A == AccessType.ON)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.Disabled));
                                        }
                                        if (ExistingAccess.A == AccessType.OFF)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.Disabled));
                                        }
                                    }
                                    else
                                    {
                                        NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingAccess);
                                    }
                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(Lock_DefaultAccess, AccessType.Disabled));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // This mirrors EM: side A is Disabled and side B carries the electronic value.
                    case CylinderType.ME:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    AccessTypes ExistingAccess = KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex);

                                    if (KeyDeviceType == KeyDeviceType.DynamicKey)
                                    {
                                        if (ExistingAccess.B == AccessType.ON)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.ON_ON));
                                        }
                                        if (ExistingAccess.B == AccessType.OFF)
                                        {
                                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.OFF_OFF));
                                        }
                                    }
                                    else
                                    {
                                        NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingAccess);
                                    }

                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, Lock_DefaultAccess));
                                }

                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // Both sides are electronic, so for a dynamic key each side is translated on
                    // its own.
                    case CylinderType.EE:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    AccessTypes ExistingAccess = KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex);
                                    // The translated pair starts as (None, None), so a group side
                                    // other than ON or OFF ends up None. Example: group (ON, OFF)
                                    // gives (ON_ON, OFF_OFF), and group (ON, Disabled) gives
                                    // (ON_ON, None).
                                    AccessTypes NewKeyGroupAccess = new AccessTypes(AccessType.None, AccessType.None);

                                    if (KeyDeviceType == KeyDeviceType.DynamicKey)
                                    {
                                        if (ExistingAccess.A == AccessType.ON)
                                        {
                                            NewKeyGroupAccess.A = AccessType.ON_ON;
                                        }
                                        if (ExistingAccess.A == AccessType.OFF)
                                        {
                                            NewKeyGroupAccess.A = AccessType.OFF_OFF;
                                        }
                                        if (ExistingAccess.B == AccessType.ON)
                                        {
                                            NewKeyGroupAccess.B = AccessType.ON_ON;
                                        }
                                        if (ExistingAccess.B == AccessType.OFF)
                                        {
                                            NewKeyGroupAccess.B = AccessType.OFF_OFF;
                                        }

                                        NewAccess.SetAccess(Cylinder.AccessesIndex, NewKeyGroupAccess);
                                    }
                                    else
                                    {
                                        NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingAccess);
                                    }

                                }
                                else
                                {
                                    // Key lines and key groups get the default value on both
                                    // sides.
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(Lock_DefaultAccess, Lock_DefaultAccess));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // No side of this type is translated, so electronic keys copy the group pair
                    // as is and every other key gets (Disabled, None).
                    case CylinderType.M_:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex));
                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // The same applies here, with (None, Disabled) as the fixed pair.
                    case CylinderType._M:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex));
                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.Disabled));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // The same applies here, with (Disabled, Disabled) as the fixed pair.
                    case CylinderType.MM:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex));
                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.Disabled));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    // A cylinder without a type gets (None, None) unless it is an electronic key,
                    // which copies its group's pair.
                    case CylinderType.None:
                        {
                            if ((ExistingEntires == null) || CheckNewElectronicKeyDefault(ExistingEntires, KeyLinesAccesses, KeyLineID, KeyType, Cylinder, KeyDeviceType) == true)
                            {
                                if (KeyType == AccessesKeyType.ElectronicKey)
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, KeyLinesAccesses.Find(x => x.ID.IDKey == KeyGroupId && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(Cylinder.AccessesIndex));
                                }
                                else
                                {
                                    NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                                }
                            }
                            else
                            {
                                NewAccess.SetAccess(Cylinder.AccessesIndex, ExistingEntires.GetAccess(Cylinder.AccessesIndex));
                            }

                            break;
                        }


                    default:
                        {
                            // Types not listed get (None, None) directly. The stored value and the
                            // check are not consulted.
                            NewAccess.SetAccess(Cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                            break;
                        }
                }
            }

            // The insert and the update pass the same parameters. Only the stored procedure
            // differs.
            if (ExistingEntires == null)
            {
                IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses);
                
                IDatabaseCommand param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, NewAccess.IDSystem);
                IDatabaseCommand param2 = cmd.AddParameter(DBParameterNames.GetIDKey, DatabaseParameterFieldType.Integer, NewAccess.ID.IDKey);
                IDatabaseCommand param3 = cmd.AddParameter(DBParameterNames.GetKeyType, DatabaseParameterFieldType.Byte, NewAccess.ID.KeyType);
                IDatabaseCommand param4 = cmd.AddParameter(DBParameterNames.GetAccessFirstIndex, DatabaseParameterFieldType.Integer, NewAccess.FirstIndex);
                // The access values are sent as one byte array built by DBAccessTypeToByte.
                IDatabaseCommand param9 = cmd.AddParameter(DBParameterNames.GetAccessData, DatabaseParameterFieldType.ByteArray, DBAccessTypeToByte(NewAccess.AccessesData));
                int rows = cmd.Execute();
                // Appending the new record lets later keys in this system find it: key groups look
                // up their key line's record, and electronic keys their group's record.
                KeyLinesAccesses.Add(NewAccess);
            }
            else
            {
                // The row is updated by system, key ID and key type, all taken from the stored
                // record.
                IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);

                IDatabaseCommand param = cmd.AddParameter(DBParameterNames.GetIDSystem, DatabaseParameterFieldType.Integer, NewAccess.IDSystem);
                IDatabaseCommand param2 = cmd.AddParameter(DBParameterNames.GetIDKey, DatabaseParameterFieldType.Integer, NewAccess.ID.IDKey);
                IDatabaseCommand param3 = cmd.AddParameter(DBParameterNames.GetKeyType, DatabaseParameterFieldType.Byte, NewAccess.ID.KeyType);
                IDatabaseCommand param4 = cmd.AddParameter(DBParameterNames.GetAccessFirstIndex, DatabaseParameterFieldType.Integer, NewAccess.FirstIndex);
                IDatabaseCommand param9 = cmd.AddParameter(DBParameterNames.GetAccessData, DatabaseParameterFieldType.ByteArray, DBAccessTypeToByte(NewAccess.AccessesData));

                int rows = cmd.Execute();
            }
        }

        #endregion

    }
}

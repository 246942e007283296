/*
 * Database update that rebuilds key access rows for every system. Execute collects all system ids,
 * then for each system loads its key lines, key groups, electronic keys, cylinders, cylinder
 * groups and access rows, and tests each key's row slot by slot. IsAccessWrong judges one cylinder
 * slot against the values allowed for the cylinder's type and the kind of key. RewriteAccesses
 * builds a complete replacement row and writes it through the create or update procedure. Key
 * lines run before key groups and key groups before electronic keys, because the later rewrites
 * read the key line row, and for electronic keys the key group row, from the shared in-memory list
 * of access rows.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.SubModel.Accesses;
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

    /// <summary>
    /// Update 1142 with its description text; the class has no fields, so all working data lives in
    /// locals of Execute and is passed down to the two helpers as arguments.
    /// </summary>
    [DBUpdateInformation(1142, "Update wrong accesses from Lockchart with correct E3 keys accesses")]
    public class DBUpdate_1142 : DBUpdateBase
    {
        /// <summary>
        /// Parameterless and empty; the work is done in Execute.
        /// </summary>
        public DBUpdate_1142()
        {
        }

        /// <summary>
        /// Loads all data for a system before any rewrite. Rows created during this run are added
        /// to the in-memory accesses list so later lookups in the same system see them; updated
        /// rows are not refreshed there.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Each row of this query is read as an integer from column 0 and treated as a system
            // id.
            IDatabaseRows systems = connection.CreateQuery(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(647729)).ExecuteQuery();
            int count = systems.CountRows();
            List<int> systemIds = new List<int>();
            // The ids are copied into a list and the row set is closed before any per-system
            // command is created, so no two result sets are open at once during the main loop.
            for (int i = 0; i < count; i++)
            {
                int id = systems.GetInteger(0);
                systemIds.Add(id);
                systems.NextRow();
            }
            systems.Close();
            // count is reused, now holding the number of collected system ids; an empty result
            // skips the main loop and the update changes nothing.
            count = systemIds.Count;
            for (int j = 0; j < count; j++)
            {
                // Everything below is scoped to one system: each of the six loads passes this id
                // under the same parameter name, and every list is rebuilt from scratch for the
                // next system.
                int idsystem = systemIds[j];
                KeyLineFieldIndexer keyLineIndexer = new KeyLineFieldIndexer();
                List<KeyLine> keylines = new List<KeyLine>();
                // Key lines of the system, read through their field indexer one row at a time.
                IDatabaseRows keyLineRows = connection.CreateCommand(StoredProcedureNames.KeyLines.GetKeyLinesBySystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, idsystem).ExecuteQuery(keyLineIndexer);
                int keyLineCount = keyLineRows.CountRows();
                // Runs from 1 to the row count, so exactly CountRows rows are read; the indexer
                // reads the current row and NextRow advances the cursor afterwards.
                for (int k = 1; k <= keyLineCount; k++)
                {
                    KeyLine keyLine = keyLineIndexer.Read(keyLineRows);
                    keylines.Add(keyLine);
                    keyLineRows.NextRow();
                }
                keyLineRows.Close();
                // Key groups; each one carries IDKeyLine, which later locates its parent key
                // line's access row.
                KeyGroupFieldIndexer keyGroupIndexer = new KeyGroupFieldIndexer();
                List<KeyGroup> keyGroups = new List<KeyGroup>();
                IDatabaseRows keyGroupRows = connection.CreateCommand(StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, idsystem).ExecuteQuery(keyGroupIndexer);
                int keyGroupCount = keyGroupRows.CountRows();
                for (int l = 1; l <= keyGroupCount; l++)
                {
                    KeyGroup keyGroup = keyGroupIndexer.Read(keyGroupRows);
                    keyGroups.Add(keyGroup);
                    keyGroupRows.NextRow();
                }
                keyGroupRows.Close();
                // Electronic keys; each one carries IDKeyLine, IDKeyGroup and DeviceType, all used
                // when its row is checked or rebuilt.
                ElectronicKeyFieldIndexer electronicKeyIndexer = new ElectronicKeyFieldIndexer();
                List<ElectronicKey> electronicKeys = new List<ElectronicKey>();
                IDatabaseRows electronicKeyRows = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, idsystem).ExecuteQuery(electronicKeyIndexer);
                int electronicKeyCount = electronicKeyRows.CountRows();
                for (int m = 1; m <= electronicKeyCount; m++)
                {
                    ElectronicKey electronicKey = electronicKeyIndexer.Read(electronicKeyRows);
                    electronicKeys.Add(electronicKey);
                    electronicKeyRows.NextRow();
                }
                electronicKeyRows.Close();
                // Cylinders; each has a Type and an AccessesIndex that addresses its slot inside
                // an access row.
                CylinderFieldIndexer cylinderIndexer = new CylinderFieldIndexer();
                List<Cylinder> cylinders = new List<Cylinder>();
                IDatabaseRows cylinderRows = connection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, idsystem).ExecuteQuery(cylinderIndexer);
                int cylinderCount = cylinderRows.CountRows();
                for (int n = 1; n <= cylinderCount; n++)
                {
                    Cylinder readCylinder = cylinderIndexer.Read(cylinderRows);
                    cylinders.Add(readCylinder);
                    cylinderRows.NextRow();
                }
                cylinderRows.Close();
                // Cylinder groups; each has an AccessesIndex and a CylinderQty that chooses which
                // group test applies.
                CylinderGroupFieldIndexer cylinderGroupIndexer = new CylinderGroupFieldIndexer();
                List<CylinderGroup> cylindergroups = new List<CylinderGroup>();
                IDatabaseRows cylinderGroupRows = connection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, idsystem).ExecuteQuery(cylinderGroupIndexer);
                int cylinderGroupCount = cylinderGroupRows.CountRows();
                for (int p = 1; p <= cylinderGroupCount; p++)
                {
                    CylinderGroup readCylinderGroup = cylinderGroupIndexer.Read(cylinderGroupRows);
                    cylindergroups.Add(readCylinderGroup);
                    cylinderGroupRows.NextRow();
                }
                cylinderGroupRows.Close();
                // This list is the shared state handed to both helpers: lookups for parent rows
                // search it, and RewriteAccesses appends the rows it creates.
                AccessesFieldIndexer accessesIndexer = new AccessesFieldIndexer();
                List<Accesses> accesses = new List<Accesses>();
                IDatabaseRows accessesRows = connection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, idsystem).ExecuteQuery(accessesIndexer);
                int accessesCount = accessesRows.CountRows();
                for (int q = 1; q <= accessesCount; q++)
                {
                    Accesses readAccesses = accessesIndexer.Read(accessesRows);
                    accesses.Add(readAccesses);
                    accessesRows.NextRow();
                }
                accessesRows.Close();
                // The three flags are declared once but reset at the start of every key, and
                // record that a cylinder-group test already caused a rewrite, so the slower
                // per-cylinder test is skipped for that key.
                bool keyLineFixed = false;
                bool keyGroupFixed = false;
                bool electronicKeyFixed = false;
                // Key lines come first so that every key line of the system has a row in the list
                // before key groups and electronic keys look up their parent key line.
                foreach (KeyLine keyline in keylines)
                {
                    keyLineFixed = false;
                    // Find returns the first row with this key id and the KeyLine key type, or
                    // null when the key line has no row yet.
                    Accesses keyLineAccesses = accesses.Find((Accesses a) => a.ID.IDKey == keyline.ID && a.ID.KeyType == AccessesKeyType.KeyLine);
                    if (keyLineAccesses == null)
                    {
                        // A missing row is always created; with a null old row the rewrite takes
                        // the system id, key id and key type from these arguments and sets
                        // FirstIndex to 1.
                        RewriteAccesses(keyLineAccesses, accesses, idsystem, AccessesKeyType.KeyLine, keyline.ID, keyline.ID, cylindergroups, cylinders, connection, KeyDeviceType.None, 0);
                    }
                    else
                    {
                        // Group test for key lines: empty slots are ignored. For a group with
                        // cylinders only (Disabled, None) is accepted; for a group without
                        // cylinders any side other than None is wrong. For example, a group with
                        // CylinderQty 3 whose slot is (ON, None) triggers a rewrite.
                        foreach (CylinderGroup cylindergroup in cylindergroups)
                        {
                            AccessTypes access = keyLineAccesses.GetAccess(cylindergroup.AccessesIndex);
                            if (!access.IsEmpty())
                            {
                                if (cylindergroup.CylinderQty > 0)
                                {
                                    if (access.A == AccessType.Disabled && access.B == AccessType.None)
                                    {
                                        // The accepted pattern for a populated group; move on to
                                        // the next group without rewriting.
                                        continue;
                                    }
                                    RewriteAccesses(keyLineAccesses, accesses, idsystem, AccessesKeyType.KeyLine, keyline.ID, keyline.ID, cylindergroups, cylinders, connection);
                                    keyLineFixed = true;
                                    // One rewrite replaces the whole row, so the loop stops at the
                                    // first group that triggers it.
                                    break;
                                }
                                // Reached only for groups whose CylinderQty is zero or below.
                                if (access.A != AccessType.None || access.B != AccessType.None)
                                {
                                    RewriteAccesses(keyLineAccesses, accesses, idsystem, AccessesKeyType.KeyLine, keyline.ID, keyline.ID, cylindergroups, cylinders, connection);
                                    keyLineFixed = true;
                                    break;
                                }
                            }
                        }
                        // Per-cylinder test, only when no group triggered a rewrite; again the
                        // first failing cylinder causes one rewrite and ends the loop.
                        if (!keyLineFixed)
                        {
                            foreach (Cylinder cylinder in cylinders)
                            {
                                // Only non-empty slots are tested; IsAccessWrong holds them to the
                                // key-line rule, under which side A must be ON for E sides.
                                if (!keyLineAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty() && IsAccessWrong(keyLineAccesses, accesses, keyline.ID, AccessesKeyType.KeyLine, cylinder, KeyDeviceType.None))
                                {
                                    RewriteAccesses(keyLineAccesses, accesses, idsystem, AccessesKeyType.KeyLine, keyline.ID, keyline.ID, cylindergroups, cylinders, connection);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Key groups pass IDKeyLine as the parent id, so the rewrite and the test compare
                // their slots against the parent key line's row.
                foreach (KeyGroup keygroup in keyGroups)
                {
                    keyGroupFixed = false;
                    // Returns the group's existing row, or null when the group has no row of the
                    // KeyGroup type.
                    Accesses keyGroupAccesses = accesses.Find((Accesses a) => a.ID.IDKey == keygroup.ID && a.ID.KeyType == AccessesKeyType.KeyGroup);
                    if (keyGroupAccesses == null)
                    {
                        // When IDKeyLine names a key line of this system, its row is already in
                        // the list here, because the loop above created a row for every key line
                        // that lacked one.
                        RewriteAccesses(keyGroupAccesses, accesses, idsystem, AccessesKeyType.KeyGroup, keygroup.ID, keygroup.IDKeyLine, cylindergroups, cylinders, connection);
                    }
                    else
                    {
                        // Unlike the key-line loop there is no emptiness guard, so the CylinderQty
                        // test decides first: for a populated group any slot other than (Disabled,
                        // None) triggers a rewrite.
                        foreach (CylinderGroup cylindergroup in cylindergroups)
                        {
                            AccessTypes groupAccess = keyGroupAccesses.GetAccess(cylindergroup.AccessesIndex);
                            if (cylindergroup.CylinderQty > 0)
                            {
                                if (groupAccess.A == AccessType.Disabled && groupAccess.B == AccessType.None)
                                {
                                    continue;
                                }
                                RewriteAccesses(keyGroupAccesses, accesses, idsystem, AccessesKeyType.KeyGroup, keygroup.ID, keygroup.IDKeyLine, cylindergroups, cylinders, connection);
                                keyGroupFixed = true;
                                break;
                            }
                            // For groups without cylinders, any side other than None triggers a
                            // rewrite.
                            if (groupAccess.A != AccessType.None || groupAccess.B != AccessType.None)
                            {
                                RewriteAccesses(keyGroupAccesses, accesses, idsystem, AccessesKeyType.KeyGroup, keygroup.ID, keygroup.IDKeyLine, cylindergroups, cylinders, connection);
                                keyGroupFixed = true;
                                break;
                            }
                        }
                        // Per-cylinder fallback when no group triggered; the first cylinder whose
                        // slot fails the test causes a single rewrite.
                        if (!keyGroupFixed)
                        {
                            foreach (Cylinder cylinder in cylinders)
                            {
                                // No emptiness guard here either; IsAccessWrong itself returns
                                // early when the parent key line's slot for this cylinder is
                                // empty.
                                if (IsAccessWrong(keyGroupAccesses, accesses, keygroup.IDKeyLine, AccessesKeyType.KeyGroup, cylinder, KeyDeviceType.None))
                                {
                                    RewriteAccesses(keyGroupAccesses, accesses, idsystem, AccessesKeyType.KeyGroup, keygroup.ID, keygroup.IDKeyLine, cylindergroups, cylinders, connection);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Electronic keys run last, because their rewrite copies slots from their key
                // group's row, which the loop above has created when it was missing.
                foreach (ElectronicKey ekey in electronicKeys)
                {
                    electronicKeyFixed = false;
                    Accesses electronicKeyAccesses = accesses.Find((Accesses a) => a.ID.IDKey == ekey.ID && a.ID.KeyType == AccessesKeyType.ElectronicKey);
                    if (electronicKeyAccesses == null)
                    {
                        // The device type and key group id are passed so that E-side slots can be
                        // copied from the group row and converted for dynamic keys.
                        RewriteAccesses(electronicKeyAccesses, accesses, idsystem, AccessesKeyType.ElectronicKey, ekey.ID, ekey.IDKeyLine, cylindergroups, cylinders, connection, ekey.DeviceType, ekey.IDKeyGroup);
                    }
                    else
                    {
                        // Same group test as for key groups: a populated group accepts only
                        // (Disabled, None), and an empty group accepts only None on both sides.
                        foreach (CylinderGroup cylindergroup in cylindergroups)
                        {
                            AccessTypes keyAccess = electronicKeyAccesses.GetAccess(cylindergroup.AccessesIndex);
                            if (cylindergroup.CylinderQty > 0)
                            {
                                if (keyAccess.A == AccessType.Disabled && keyAccess.B == AccessType.None)
                                {
                                    continue;
                                }
                                RewriteAccesses(electronicKeyAccesses, accesses, idsystem, AccessesKeyType.ElectronicKey, ekey.ID, ekey.IDKeyLine, cylindergroups, cylinders, connection, ekey.DeviceType, ekey.IDKeyGroup);
                                electronicKeyFixed = true;
                                break;
                            }
                            if (keyAccess.A != AccessType.None || keyAccess.B != AccessType.None)
                            {
                                RewriteAccesses(electronicKeyAccesses, accesses, idsystem, AccessesKeyType.ElectronicKey, ekey.ID, ekey.IDKeyLine, cylindergroups, cylinders, connection, ekey.DeviceType, ekey.IDKeyGroup);
                                electronicKeyFixed = true;
                                break;
                            }
                        }
                        if (!electronicKeyFixed)
                        {
                            // Per-cylinder fallback; the first failing slot causes a single
                            // rewrite of the whole row.
                            foreach (Cylinder cylinder in cylinders)
                            {
                                // The slot is checked with the KeyGroup rules together with the
                                // key's own device type, so a DynamicKey's E sides must come from
                                // the ON_ family and other electronic keys use the four-value
                                // list.
                                if (IsAccessWrong(electronicKeyAccesses, accesses, ekey.IDKeyLine, AccessesKeyType.KeyGroup, cylinder, ekey.DeviceType))
                                {
                                    RewriteAccesses(electronicKeyAccesses, accesses, idsystem, AccessesKeyType.ElectronicKey, ekey.ID, ekey.IDKeyLine, cylindergroups, cylinders, connection, ekey.DeviceType, ekey.IDKeyGroup);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts each access code to one byte in the same order, giving the byte array sent as the
        /// row's access data; an empty input gives an empty array.
        /// </summary>
        private byte[] ToByteArray(ElvoTor.Types.Accesses.AccessType[] accessTypes)
        {
            byte[] array = new byte[accessTypes.Length];
            int length = array.Length;
            for (int i = 0; i < length; i++)
            {
                array[i] = (byte)accessTypes[i];
            }
            return array;
        }

        /// <summary>
        /// Returns true when the slot of keyAccesses at the cylinder's AccessesIndex does not fit
        /// the cylinder's type. First the parent key line slot may settle the result; otherwise an
        /// allowed-value list is chosen by key type and device type, and each side of the slot is
        /// tested against that list, against Disabled or against zero according to the cylinder
        /// type.
        /// </summary>
        private bool IsAccessWrong(ElvoTor.DataModel.Accesses keyAccesses, List<ElvoTor.DataModel.Accesses> allAccesses, int idKeyLine, ElvoTor.Types.Accesses.AccessesKeyType keyType, ElvoTor.DataModel.Cylinder cylinder, ElvoTor.Types.Keys.KeyDeviceType deviceType)
        {
            // The slot under test; A and B are its two sides, tested separately below.
            AccessTypes access = keyAccesses.GetAccess(cylinder.AccessesIndex);
            // For key lines an empty slot is never wrong.
            if (keyType == AccessesKeyType.KeyLine && keyAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty())
            {
                return false;
            }
            // For key groups and electronic keys: when the parent key line row exists and its slot
            // for this cylinder is empty, the key's slot is wrong exactly when it is not empty. If
            // no parent row is found, the test falls through to the type checks below.
            if (keyType != AccessesKeyType.KeyLine && allAccesses.Find((a) =>
            {
                if (a.ID.IDKey == idKeyLine)
                {
                    return a.ID.KeyType == AccessesKeyType.KeyLine;
                }
                return false;
            }) != null && allAccesses.Find((a) =>
            {
                if (a.ID.IDKey == idKeyLine)
                {
                    return a.ID.KeyType == AccessesKeyType.KeyLine;
                }
                return false;
            }).GetAccess(cylinder.AccessesIndex).IsEmpty())
            {
                if (access.IsEmpty())
                {
                    return false;
                }
                return true;
            }
            // The allowed list for sides that must hold a value: ON for key lines, the ON_ family
            // for dynamic keys, and ON, ON_OFF, OFF_WUP and FORCE_WUP for every other key group or
            // electronic key.
            List<ElvoTor.Types.Accesses.AccessType> list = new List<ElvoTor.Types.Accesses.AccessType>();
            if (keyType == AccessesKeyType.KeyLine)
            {
                list = new List<ElvoTor.Types.Accesses.AccessType>
                {
                    AccessType.ON
                };
            }
            else if (deviceType == KeyDeviceType.DynamicKey)
            {
                // Dynamic-key values; keyType is checked first, so a KeyLine call never reaches
                // this list whatever the device type.
                list = new List<ElvoTor.Types.Accesses.AccessType>
                {
                    AccessType.ON_ON,
                    AccessType.ON_MOT,
                    AccessType.ON_TU,
                    AccessType.ON_TE,
                    AccessType.ON_COMP,
                    AccessType.ON_PR,
                    AccessType.ON_BAR,
                    AccessType.ON_LIGHT,
                    AccessType.ON_OFF,
                    AccessType.ON_AC,
                    AccessType.ON_DEL,
                    AccessType.ON_HIS,
                    AccessType.ON_MOD,
                    AccessType.ON_STAT,
                    AccessType.ON_PWROFF,
                    AccessType.ON_FLASH
                };
            }
            else
            {
                // Default list; for example a key group slot (ON_OFF, Disabled) on an EM cylinder
                // passes, while (OFF, Disabled) fails because OFF is not in the list.
                list = new List<ElvoTor.Types.Accesses.AccessType>
                {
                    AccessType.ON,
                    AccessType.ON_OFF,
                    AccessType.OFF_WUP,
                    AccessType.FORCE_WUP
                };
            }

            // The two characters of the cylinder type name give the rule for sides A and B in
            // order: E needs a value from the list, M needs Disabled and _ needs the zero value. A
            // passing test breaks to return false; a failing one returns true.
            switch (cylinder.Type)
            {
                case CylinderType.EE:
                    {
                        // Both sides must be in the list; for a key line, only (ON, ON) passes.
                        if (list.Contains(access.A) && list.Contains(access.B))
                        {
                            break;
                        }
                        return true;
                    }
                case CylinderType.EM:
                    {
                        // Side A from the list and side B Disabled.
                        if (!list.Contains(access.A) || access.B != AccessType.Disabled)
                        {
                            return true;
                        }
                        break;
                    }
                case CylinderType.E_:
                    {
                        // Side A from the list and side B the zero value.
                        if (!list.Contains(access.A) || access.B != 0)
                        {
                            return true;
                        }
                        break;
                    }
                case CylinderType.ME:
                    {
                        // Side A Disabled and side B from the list.
                        if (access.A == AccessType.Disabled && list.Contains(access.B))
                        {
                            break;
                        }
                        return true;
                    }
                case CylinderType.MM:
                    {
                        // Both sides must be Disabled; the list plays no part.
                        if (access.A != AccessType.Disabled || access.B != AccessType.Disabled)
                        {
                            return true;
                        }
                        break;
                    }
                case CylinderType.M_:
                    {
                        // Side A Disabled and side B the zero value.
                        if (access.A != AccessType.Disabled || access.B != 0)
                        {
                            return true;
                        }
                        break;
                    }
                case CylinderType._E:
                    {
                        // Side A the zero value and side B from the list.
                        if (access.A == 0 && list.Contains(access.B))
                        {
                            break;
                        }
                        return true;
                    }
                case CylinderType._M:
                    {
                        // Side A the zero value and side B Disabled.
                        if (access.A != 0 || access.B != AccessType.Disabled)
                        {
                            return true;
                        }
                        break;
                    }
                case CylinderType.None:
                    {
                        // A cylinder of type None must hold the zero value on both sides.
                        if (access.A != 0 || access.B != 0)
                        {
                            return true;
                        }
                        break;
                    }
                default:
                    {
                        // Any other cylinder type gets the same rule as None.
                        if (access.A != 0 || access.B != 0)
                        {
                            return true;
                        }
                        break;
                    }
            }
            // Reached only after a type-specific test has passed.
            return false;
        }

        /// <summary>
        /// Builds a complete new row rather than editing oldAccesses: every group and cylinder slot
        /// is cleared, then refilled from the old row, the parent key line row, the key group row
        /// or fixed values. A null old row is created and appended to allAccesses; otherwise the
        /// row is updated in place in the database.
        /// </summary>
        private void RewriteAccesses(ElvoTor.DataModel.Accesses oldAccesses, List<ElvoTor.DataModel.Accesses> allAccesses, int idSystem, ElvoTor.Types.Accesses.AccessesKeyType keyType, int idKey, int idKeyLine, List<ElvoTor.DataModel.CylinderGroup> cylinderGroups, List<ElvoTor.DataModel.Cylinder> cylinders, IDatabaseConnection connection, ElvoTor.Types.Keys.KeyDeviceType deviceType = ElvoTor.Types.Keys.KeyDeviceType.None, int idKeyGroup = 0)
        {
            ElvoTor.DataModel.Accesses accesses = new ElvoTor.DataModel.Accesses();
            // An existing row keeps its stored identity and FirstIndex; only the slot values
            // change.
            if (oldAccesses != null)
            {
                accesses.IDSystem = oldAccesses.IDSystem;
                accesses.ID.IDKey = oldAccesses.ID.IDKey;
                accesses.ID.KeyType = oldAccesses.ID.KeyType;
                accesses.FirstIndex = oldAccesses.FirstIndex;
            }
            else
            {
                // A new row gets its identity from the arguments and FirstIndex 1.
                accesses.IDSystem = idSystem;
                accesses.ID.IDKey = idKey;
                accesses.ID.KeyType = keyType;
                accesses.FirstIndex = 1;
            }
            // Clearing every slot that a group or cylinder uses means no value from the old row
            // survives unless a branch below copies it back.
            foreach (ElvoTor.DataModel.CylinderGroup cylinderGroup in cylinderGroups)
            {
                accesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
            }
            foreach (ElvoTor.DataModel.Cylinder cylinder in cylinders)
            {
                accesses.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());
            }
           // Fill value for E sides of key lines and key groups: OFF, or OFF_OFF when the device
           // type is DynamicKey. Electronic keys take their E sides from the key group row
           // instead.
           AccessType disabled = AccessType.OFF;
            if (deviceType == KeyDeviceType.DynamicKey)
            {
                disabled = AccessType.OFF_OFF;
            }
            // Group slots: a key line keeps its empty old slots. Another key gets an empty slot
            // when its parent key line slot is empty. Otherwise a group with cylinders gets
            // COMFORT and a group without cylinders stays empty.
            foreach (ElvoTor.DataModel.CylinderGroup cylinderGroup in cylinderGroups)
            {
                // A non-empty old slot of a key line is not copied; it falls through to the
                // CylinderQty test and becomes COMFORT or empty.
                if (keyType == AccessesKeyType.KeyLine && oldAccesses != null && oldAccesses.GetAccess(cylinderGroup.AccessesIndex).IsEmpty())
                {
                    accesses.SetAccess(cylinderGroup.AccessesIndex, oldAccesses.GetAccess(cylinderGroup.AccessesIndex));
                }
                else if (keyType != AccessesKeyType.KeyLine && allAccesses.Find((a) =>
                {
                    if (a.ID.IDKey == idKeyLine)
                    {
                        return a.ID.KeyType == AccessesKeyType.KeyLine;
                    }
                    return false;
                }).GetAccess(cylinderGroup.AccessesIndex).IsEmpty())
                {
                    accesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                }
                else if (cylinderGroup.CylinderQty > 0)
                {
                    accesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.COMFORT));
                }
                else
                {
                    accesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                }
            }
            // Cylinder slots follow the same first two rules as groups, then the cylinder type
            // decides the value.
            foreach (ElvoTor.DataModel.Cylinder cylinder in cylinders)
            {
                if (keyType == AccessesKeyType.KeyLine && oldAccesses != null && oldAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty())
                {
                    accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                }
                else if (keyType != AccessesKeyType.KeyLine && allAccesses.Find((a) =>
                {
                    if (a.ID.IDKey == idKeyLine)
                    {
                        return a.ID.KeyType == AccessesKeyType.KeyLine;
                    }
                    return false;
                }).GetAccess(cylinder.AccessesIndex).IsEmpty())
                {
                    accesses.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());
                }
                else
                {
                    // For each listed type the old slot is kept when it exists and passes
                    // IsAccessWrong; otherwise a fresh value is built. For electronic keys that
                    // value comes from the key group row, and for other keys it is a fixed pattern
                    // for the type.
                    switch (cylinder.Type)
                    {
                        case CylinderType.E_:
                            {
                                // The E side is A and side B is None.
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        // For an electronic key the key group's slot is the
                                        // source. A dynamic key converts ON to ON_ON and OFF to
                                        // OFF_OFF; with any other value the slot keeps the empty
                                        // value set above. For example, group (ON, None) gives
                                        // (ON_ON, None).
                                        AccessTypes groupAccess = allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex);
                                        if (deviceType == KeyDeviceType.DynamicKey)
                                        {
                                            if (groupAccess.A == AccessType.ON)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.None));
                                            }
                                            if (groupAccess.A == AccessType.OFF)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.None));
                                            }
                                        }
                                        else
                                        {
                                            accesses.SetAccess(cylinder.AccessesIndex, groupAccess);
                                        }
                                    }
                                    else
                                    {
                                        // For a key line or key group: (disabled, None), which is
                                        // (OFF, None) unless the device type is DynamicKey.
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(disabled, AccessType.None));
                                    }
                                    break;
                                }
                                // The old slot passed the check and is copied unchanged.
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // Mirror of E_: the E side is B, and side A is None.
                        case CylinderType._E:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        // For a dynamic key, side B of the group slot is
                                        // converted: ON gives (None, ON_ON) and OFF gives (None,
                                        // OFF_OFF); any other value leaves the slot empty.
                                        AccessTypes groupAccess = allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex);
                                        if (deviceType == KeyDeviceType.DynamicKey)
                                        {
                                            if (groupAccess.B == AccessType.ON)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.ON_ON));
                                            }
                                            if (groupAccess.B == AccessType.OFF)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.OFF_OFF));
                                            }
                                        }
                                        else
                                        {
                                            accesses.SetAccess(cylinder.AccessesIndex, groupAccess);
                                        }
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, disabled));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // Side A is the E side, and side B is always Disabled in the values built
                        // here.
                        case CylinderType.EM:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        // A dynamic key converts side A of the group slot and adds
                                        // Disabled on side B, for example group (OFF, Disabled)
                                        // gives (OFF_OFF, Disabled). Other keys copy the group
                                        // slot unchanged.
                                        AccessTypes groupAccess = allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex);
                                        if (deviceType == KeyDeviceType.DynamicKey)
                                        {
                                            if (groupAccess.A == AccessType.ON)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.Disabled));
                                            }
                                            if (groupAccess.A == AccessType.OFF)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.Disabled));
                                            }
                                        }
                                        else
                                        {
                                            accesses.SetAccess(cylinder.AccessesIndex, groupAccess);
                                        }
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(disabled, AccessType.Disabled));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // Side A is Disabled and side B is the E side, built from the group's side
                        // B or from disabled.
                        case CylinderType.ME:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        AccessTypes groupAccess = allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex);
                                        if (deviceType == KeyDeviceType.DynamicKey)
                                        {
                                            if (groupAccess.B == AccessType.ON)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.ON_ON));
                                            }
                                            if (groupAccess.B == AccessType.OFF)
                                            {
                                                accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.OFF_OFF));
                                            }
                                        }
                                        else
                                        {
                                            accesses.SetAccess(cylinder.AccessesIndex, groupAccess);
                                        }
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, disabled));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // Both sides are E sides.
                        case CylinderType.EE:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        // For a dynamic key each side is converted independently,
                                        // starting from (None, None), and that pair is always
                                        // written. For example, group (ON, OFF) gives (ON_ON,
                                        // OFF_OFF), and group (FORCE_WUP, ON) gives (None, ON_ON).
                                        AccessTypes groupAccess = allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex);
                                        AccessTypes dynamicAccess = new AccessTypes(AccessType.None, AccessType.None);
                                        if (deviceType == KeyDeviceType.DynamicKey)
                                        {
                                            if (groupAccess.A == AccessType.ON)
                                            {
                                                dynamicAccess.A = AccessType.ON_ON;
                                            }

                                            if (groupAccess.A == AccessType.OFF)
                                            {
                                                dynamicAccess.A = AccessType.OFF_OFF;
                                            }

                                            if (groupAccess.B == AccessType.ON)
                                            {
                                                dynamicAccess.B = AccessType.ON_ON;
                                            }
                                            if (groupAccess.B == AccessType.OFF)
                                            {
                                                dynamicAccess.B = AccessType.OFF_OFF;
                                            }
                                            accesses.SetAccess(cylinder.AccessesIndex, dynamicAccess);
                                        }
                                        else
                                        {
                                            accesses.SetAccess(cylinder.AccessesIndex, groupAccess);
                                        }
                                    }
                                    else
                                    {
                                        // For a key line or key group both sides get the disabled
                                        // fill value.
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(disabled, disabled));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // No E side: an electronic key copies the group slot unchanged even for
                        // dynamic keys, and other keys get (Disabled, None).
                        case CylinderType.M_:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex));
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // An electronic key copies the group slot; other keys get (None,
                        // Disabled).
                        case CylinderType._M:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex));
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.Disabled));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // An electronic key copies the group slot; other keys get Disabled on both
                        // sides.
                        case CylinderType.MM:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex));
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.Disabled));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        // A cylinder of type None: an electronic key copies the group slot, and
                        // other keys get (None, None).
                        case CylinderType.None:
                            {
                                if (oldAccesses == null || IsAccessWrong(oldAccesses, allAccesses, idKeyLine, keyType, cylinder, deviceType))
                                {
                                    if (keyType == AccessesKeyType.ElectronicKey)
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, allAccesses.Find((a) =>
                                        {
                                            if (a.ID.IDKey == idKeyGroup)
                                            {
                                                return a.ID.KeyType == AccessesKeyType.KeyGroup;
                                            }
                                            return false;
                                        }).GetAccess(cylinder.AccessesIndex));
                                    }
                                    else
                                    {
                                        accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                                    }
                                    break;
                                }
                                accesses.SetAccess(cylinder.AccessesIndex, oldAccesses.GetAccess(cylinder.AccessesIndex));
                                break;
                            }
                        default:
                            // For any other cylinder type the slot is always (None, None), with no
                            // IsAccessWrong check and no copy from the old row.
                            accesses.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                            break;
                    }
                }
            }
            // New rows are inserted with five parameters: system id, key id, key type sent as a
            // byte, FirstIndex, and the access codes as bytes.
            if (oldAccesses == null)
            {
                connection.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, accesses.IDSystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(86240), DatabaseParameterFieldType.Integer, accesses.ID.IDKey).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(46591), DatabaseParameterFieldType.Byte, accesses.ID.KeyType)
                    .AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(88771), DatabaseParameterFieldType.Integer, accesses.FirstIndex)
                    .AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(88792), DatabaseParameterFieldType.ByteArray, ToByteArray(accesses.AccessesData))
                    .Execute();
                // Appending the new row lets later keys in the same system find it, for example
                // key groups and electronic keys looking up their parent key line.
                allAccesses.Add(accesses);
            }
            else
            {
                // An existing row is updated with the same five parameters, keyed by the identity
                // copied from the old row.
                connection.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(84911), DatabaseParameterFieldType.Integer, accesses.IDSystem).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(86240), DatabaseParameterFieldType.Integer, accesses.ID.IDKey).AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(46591), DatabaseParameterFieldType.Byte, accesses.ID.KeyType)
                    .AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(88771), DatabaseParameterFieldType.Integer, accesses.FirstIndex)
                    .AddParameter(A.ceea64791dee361c5b7534bf29ad4f5c5.c50d40d0451b360a72778ea9a32cae137(88792), DatabaseParameterFieldType.ByteArray, ToByteArray(accesses.AccessesData))
                    .Execute();
            }
        }
    }
}

/*
 * Maps database operations on mechanical keys, key lines, cylinders and configuration to stored
 * procedure names. Each of the four classes passes its constructor's schema string to
 * StoredProcedureNamesBase and builds every name by prefixing that base's Schema value. These
 * classes declare no other state, so callers construct one per schema and read its properties.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    public class MechanicalKeysStoredProcedureNames : StoredProcedureNamesBase
    {
        public MechanicalKeysStoredProcedureNames(string schema) : base(schema) { }

        /// <summary>
        /// The name is rebuilt on each read, and plain concatenation adds no separator: a Schema of
        /// "dbo." yields "dbo.spGetMechanicalKeysBySystem", while "dbo" would yield
        /// "dbospGetMechanicalKeysBySystem".
        /// </summary>
        public string GetMechanicalKeysBySystem => Schema + "spGetMechanicalKeysBySystem";
        public string CreateMechanicalKey => Schema + "spCreateMechanicalKey";
        public string UpdateMechanicalKey => Schema + "spUpdateMechanicalKey";
        public string DeleteMechanicalKeysBySystem => Schema + "spDeleteMechanicalKeysBySystem";

        /// <summary>
        /// The per-person count and single-key delete follow the same prefix rule.
        /// </summary>
        public string CountMechanicalKeysByPerson => Schema + "spCountMechanicalKeysByPerson";
        public string DeleteMechanicalKey => Schema + "spDeleteMechanicalKey";
    }

    /// <summary>
    /// Key line names follow the mechanical key pattern: a fetch and a bulk delete by system, plus
    /// per-row create, update and delete.
    /// </summary>
    public class KeyLinesStoredProcedureNames : StoredProcedureNamesBase
    {
        public KeyLinesStoredProcedureNames(string schema) : base(schema) { }
        public string GetKeyLinesBySystem => Schema + "spGetKeyLinesBySystem";
        public string CreateKeyLine => Schema + "spCreateKeyLine";
        public string UpdateKeyLine => Schema + "spUpdateKeyLine";
        public string DeleteKeyLinesBySystem => Schema + "spDeleteKeyLinesBySystem";
        public string DeleteKeyLine => Schema + "spDeleteKeyLine";
    }

    /// <summary>
    /// Besides the per-row and per-system names, adds one for updating an external ID and two move
    /// variants.
    /// </summary>
    public class CylindersStoredProcedureNames : StoredProcedureNamesBase
    {
        public CylindersStoredProcedureNames(string schema) : base(schema) { }
        public string GetCylindersBySystem => Schema + "spGetCylindersBySystem";
        public string CreateCylinder => Schema + "spCreateCylinder";
        public string UpdateCylinder => Schema + "spUpdateCylinder";
        public string UpdateCylinderExternalID => Schema + "spUpdateCylinderExternalID";
        public string DeleteCylindersBySystem => Schema + "spDeleteCylindersBySystem";
        public string DeleteCylinder => Schema + "spDeleteCylinder";

        public string MoveCylinders => Schema + "spMoveCylinders";
        public string MoveCylindersInversed => Schema + "spMoveCylindersInversed";
    }

    /// <summary>
    /// Unlike the other three classes, none of these names is scoped by system.
    /// </summary>
    public class ConfigurationStoredProcedureNames : StoredProcedureNamesBase
    {
        public ConfigurationStoredProcedureNames(string schema) : base(schema) { }
        public string CreateConfiguration => Schema + "spCreateConfiguration";

        /// <summary>
        /// The AACode value has its own read and update names, separate from the full configuration
        /// ones.
        /// </summary>
        public string GetConfigurationAACode => Schema + "spGetConfigurationAACode";
        public string GetConfiguration => Schema + "spGetConfiguration";

        public string UpdateConfiguration => Schema + "spUpdateConfiguration";
        public string UpdateConfigurationAACode => Schema + "spUpdateConfigurationAACode";

        public string DeleteConfiguration => Schema + "spDeleteConfiguration";
        public string UpdateConfigurationCustomLockID => Schema + "spUpdateConfigurationCustomLockID";
    }
}

/*
 * Gives the names of the stored procedures for cylinder firmware upgrade sessions: read and delete
 * them for a system, and create one session. Each name is the base's Schema value with the
 * procedure name appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cylinderFirmwareUpgradeSessions]
    /// </summary>
    public class CylinderFirmwareUpgradeSessionsStoredProcedureNames : StoredProcedureNamesBase
    {
        public CylinderFirmwareUpgradeSessionsStoredProcedureNames(string schema) : base(schema) { }

        public string GetCylinderFirmwareUpgradeSessionsBySystem => Schema + "GetCylinderFirmwareUpgradeSessionsBySystem";
        public string CreateCylinderFirmwareUpgradeSession => Schema + "CreateCylinderFirmwareUpgradeSession";
        public string DeleteCylinderFirmwareUpgradeSessionsBySystem => Schema + "DeleteCylinderFirmwareUpgradeSessionsBySystem";
    }
}

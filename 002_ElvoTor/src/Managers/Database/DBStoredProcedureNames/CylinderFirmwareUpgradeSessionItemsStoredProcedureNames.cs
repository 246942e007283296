/*
 * Gives the names of the stored procedures for cylinder firmware upgrade session items. Items are
 * read by session but deleted by system, and created one at a time. Each name is the base's Schema
 * value followed directly by the procedure name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cylinderFirmwareUpgradeSessionItems]
    /// </summary>
    public class CylinderFirmwareUpgradeSessionItemsStoredProcedureNames : StoredProcedureNamesBase
    {
        public CylinderFirmwareUpgradeSessionItemsStoredProcedureNames(string schema) : base(schema) { }

        public string GetCylinderFirmwareUpgradeSessionItemsBySession => Schema + "GetCylinderFirmwareUpgradeSessionItemsBySession";
        public string CreateCylinderFirmwareUpgradeSessionItem => Schema + "CreateCylinderFirmwareUpgradeSessionItem";
        public string DeleteCylinderFirmwareUpgradeSessionItemsBySystem => Schema + "DeleteCylinderFirmwareUpgradeSessionItemsBySystem";
    }
}

/*
 * Gives the names of the stored procedures for cylinder audit trails: read by cylinder or by
 * system, add one item, and delete by system or for a single cylinder. Each name is the base's
 * Schema value with the procedure name appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [auditTrailCylinders]
    /// </summary>
    public class AuditTrailCylindersStoredProcedureNames : StoredProcedureNamesBase
    {
        public AuditTrailCylindersStoredProcedureNames(string schema) : base(schema) { }

        public string GetAuditTrailByCylinder => Schema + "GetAuditTrailByCylinder";
        public string GetAuditTrailBySystem => Schema + "GetAuditTrailBySystem";
        public string CreateAuditTrailItem => Schema + "CreateAuditTrailItem";
        public string DeleteAuditTrailBySystem => Schema + "DeleteAuditTrailBySystem";
        public string DeleteCylinderAuditTrail => Schema + "DeleteCylinderAuditTrail";
    }
}

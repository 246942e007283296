/*
 * Gives the names of the stored procedures for key audit trails: read by key or by system, add one
 * item, and delete by system or for a single key. Each is the base's Schema value with the name
 * appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [auditTrailKeys]
    /// </summary>
    public class AuditTrailKeysStoredProcedureNames : StoredProcedureNamesBase
    {
        public AuditTrailKeysStoredProcedureNames(string schema) : base(schema) { }

        public string GetAuditTrailByKey => Schema + "GetAuditTrailByKey";
        public string GetAuditTrailBySystem => Schema + "GetAuditTrailBySystem";
        public string CreateAuditTrailItem => Schema + "CreateAuditTrailItem";
        public string DeleteAuditTrailBySystem => Schema + "DeleteAuditTrailBySystem";
        public string DeleteKeyAuditTrail => Schema + "DeleteKeyAuditTrail";
    }
}

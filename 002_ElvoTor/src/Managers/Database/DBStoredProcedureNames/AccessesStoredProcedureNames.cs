/*
 * Gives the names of the access stored procedures. Each name is the base class's Schema value
 * followed directly by the procedure name, so any separator has to be part of Schema itself.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [accesses]
    /// </summary>
    public class AccessesStoredProcedureNames : StoredProcedureNamesBase
    {
        /// <summary>
        /// The schema string goes to the base class, which supplies the Schema prefix used by every
        /// name below.
        /// </summary>
        public AccessesStoredProcedureNames(string schema) : base(schema) { }

        public string GetAccessesBySystem => Schema + "GetAccessesBySystem";
        public string CreateAccesses => Schema + "CreateAccesses";
        public string UpdateAccesses => Schema + "UpdateAccesses";
        public string DeleteAccesses => Schema + "DeleteAccesses";
        public string DeleteAccessesBySystem => Schema + "DeleteAccessesBySystem";
    }
}

/*
 * Gives the qualified names of the system procedures: lookups by ID and by system number, a
 * listing, a count, two create variants and a delete. Each is the inherited Schema prefix plus the
 * name, rebuilt on every read.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [systems]
    /// </summary>
    public class SystemsStoredProcedureNames : StoredProcedureNamesBase
    {
        public SystemsStoredProcedureNames(string schema) : base(schema) { }

        public string GetSystemByID => Schema + "GetSystemByID";
        public string GetSystemBySystemNumber => Schema + "GetSystemBySystemNumber";
        public string GetSystemVersionBySystemNumber => Schema + "GetSystemVersionBySystemNumber";
        public string GetSystems => Schema + "GetSystems";
        public string CountSystems => Schema + "CountSystems";
        public string CreateSystem => Schema + "CreateSystem";
        /// <summary>
        /// CreateSystemExtended is a separate procedure name from CreateSystem. The two strings
        /// differ only by their suffix, so callers must choose deliberately.
        /// </summary>
        public string CreateSystemExtended => Schema + "CreateSystemExtended";
        public string DeleteSystem => Schema + "DeleteSystem";
    }
}

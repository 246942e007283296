/*
 * Gives the names of the counter stored procedures, which create, read, update and delete counters
 * without any system key. Each name is the base's Schema value with the procedure name appended.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [counters]
    /// </summary>
    public class CountersStoredProcedureNames : StoredProcedureNamesBase
    {
        public CountersStoredProcedureNames(string schema) : base(schema) { }

        public string CreateCounters => Schema + "CreateCounters";
        public string GetCounters => Schema + "GetCounters";
        public string UpdateCounters => Schema + "UpdateCounters";
        public string DeleteCounters => Schema + "DeleteCounters";
    }
}

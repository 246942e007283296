/*
 * Gives the qualified names of the system counter procedures. Each is the inherited Schema prefix
 * followed by the name, for example "[systemCounters].UpdateSystemCounters" when Schema is
 * "[systemCounters].".
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [systemCounters]
    /// </summary>
    public class SystemCountersStoredProcedureNames : StoredProcedureNamesBase
    {
        public SystemCountersStoredProcedureNames(string schema) : base(schema) { }

        public string CreateSystemCounters => Schema + "CreateSystemCounters";
        public string GetSystemCountersBySystem => Schema + "GetSystemCountersBySystem";
        public string UpdateSystemCounters => Schema + "UpdateSystemCounters";
        public string DeleteSystemCountersBySystem => Schema + "DeleteSystemCountersBySystem";
    }
}

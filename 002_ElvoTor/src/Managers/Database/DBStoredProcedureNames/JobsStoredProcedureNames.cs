/*
 * Gives the names of the job stored procedures. Jobs are read per system as either cylinder jobs
 * or dynamic key jobs, created, updated and deleted singly, and deleted in bulk per dynamic key or
 * per system. Each name is the base's Schema value followed by the name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [jobs]
    /// </summary>
    public class JobsStoredProcedureNames : StoredProcedureNamesBase
    {
        public JobsStoredProcedureNames(string schema) : base(schema) { }

        public string GetCylinderJobsBySystem => Schema + "GetCylinderJobsBySystem";
        public string GetDynamicKeyJobsBySystem => Schema + "GetDynamicKeyJobsBySystem";
        public string CreateJob => Schema + "CreateJob";
        public string UpdateJob => Schema + "UpdateJob";
        public string DeleteJob => Schema + "DeleteJob";
        public string DeleteJobsByDynamicKey => Schema + "DeleteJobsByDynamicKey";
        public string DeleteJobsBySystem => Schema + "DeleteJobsBySystem";
    }
}

/*
 * Builds the qualified stored procedure names for key groups by joining the inherited Schema
 * prefix to each procedure name. With Schema "[keyGroups]." the create call becomes
 * "[keyGroups].CreateKeyGroup".
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [keyGroups]
    /// </summary>
    public class KeyGroupsStoredProcedureNames : StoredProcedureNamesBase
    {
        public KeyGroupsStoredProcedureNames(string schema) : base(schema) { }

        public string GetKeyGroupsBySystem => Schema + "GetKeyGroupsBySystem";
        public string CreateKeyGroup => Schema + "CreateKeyGroup";
        public string UpdateKeyGroup => Schema + "UpdateKeyGroup";
        public string DeleteKeyGroupsBySystem => Schema + "DeleteKeyGroupsBySystem";
    }
}

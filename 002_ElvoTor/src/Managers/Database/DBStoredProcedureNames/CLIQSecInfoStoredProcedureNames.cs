/*
 * Gives the names of the CLIQ sec info stored procedures, which create the info and read or delete
 * it for a system. Each is the base's Schema value with the procedure name appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cliqSecInfo]
    /// </summary>
    public class CLIQSecInfoStoredProcedureNames : StoredProcedureNamesBase
    {
        public CLIQSecInfoStoredProcedureNames(string schema) : base(schema) { }

        public string CreateCLIQSecInfo => Schema + "CreateCLIQSecInfo";
        public string GetCLIQSecInfoBySystem => Schema + "GetCLIQSecInfoBySystem";
        public string DeleteCLIQSecInfoBySystem => Schema + "DeleteCLIQSecInfoBySystem";
    }
}

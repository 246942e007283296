using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [users]
    /// </summary>
    public class UsersStoredProcedureNames : StoredProcedureNamesBase
    {
        public UsersStoredProcedureNames(string schema) : base(schema) { }

        public string GetPassword => Schema + "GetPassword";
    }
}

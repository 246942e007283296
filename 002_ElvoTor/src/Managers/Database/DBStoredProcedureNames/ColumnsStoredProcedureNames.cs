/*
 * Gives the names of the column stored procedures, which work per user (read visible or all
 * columns, create, update, delete) plus one delete for a whole system. Each is the base's Schema
 * value followed by the name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [columns]
    /// </summary>
    public class ColumnsStoredProcedureNames : StoredProcedureNamesBase
    {
        public ColumnsStoredProcedureNames(string schema) : base(schema) { }

        public string GetColumnsByUser => Schema + "GetColumnsByUser";
        /// <summary>
        /// Listed beside GetColumnsByUser as the variant that reads every column of the user rather
        /// than only some.
        /// </summary>
        public string GetAllColumnsByUser => Schema + "GetAllColumnsByUser";
        public string CreateUserColumns => Schema + "CreateUserColumns";
        public string UpdateUserColumns => Schema + "UpdateUserColumns";
        public string DeleteColumnsByUser => Schema + "DeleteColumnsByUser";
        public string DeleteColumnsBySystem => Schema + "DeleteColumnsBySystem";
    }
}

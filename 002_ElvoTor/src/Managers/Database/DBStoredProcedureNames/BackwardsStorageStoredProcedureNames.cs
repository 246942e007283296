/*
 * Gives the names of the backwards storage stored procedures, which read, create or delete a
 * document for a system. Each is the base's Schema value followed directly by the procedure name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [backwardsStorage]
    /// </summary>
    public class BackwardsStorageStoredProcedureNames : StoredProcedureNamesBase
    {
        public BackwardsStorageStoredProcedureNames(string schema) : base(schema) { }

        public string GetDocumentBySystem => Schema + "GetDocumentBySystem";
        public string CreateDocument => Schema + "CreateDocument";
        public string DeleteDocumentBySystem => Schema + "DeleteDocumentBySystem";
    }
}

/*
 * Gives the names of the C key stored procedures: look up one key by CLIQ O identity, list or
 * delete a system's keys, count a user's keys, and create or update one key. Each is the base's
 * Schema value with the name appended.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cKeys]
    /// </summary>
    public class CKeysStoredProcedureNames : StoredProcedureNamesBase
    {
        public CKeysStoredProcedureNames(string schema) : base(schema) { }

        public string GetCKeyByCLIQOIdentity => Schema + "GetCKeyByCLIQOIdentity";
        public string GetCKeysBySystem => Schema + "GetCKeysBySystem";
        public string CountCKeysByUser => Schema + "CountCKeysByUser";
        public string CreateCKey => Schema + "CreateCKey";
        public string UpdateCKey => Schema + "UpdateCKey";
        public string DeleteCKeysBySystem => Schema + "DeleteCKeysBySystem";
    }
}

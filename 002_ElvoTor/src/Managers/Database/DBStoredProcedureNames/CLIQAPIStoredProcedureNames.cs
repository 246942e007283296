/*
 * Gives the names of the CLIQ API stored procedures for system and software information, groups,
 * system keys, crypto keys and random modifiers. Each is rebuilt on every read by appending the
 * procedure name directly to the base class's Schema value. Most items have a create, a get for
 * one, and a get for a whole system.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cliqApi]
    /// </summary>
    public class CLIQAPIStoredProcedureNames : StoredProcedureNamesBase
    {
        public CLIQAPIStoredProcedureNames(string schema) : base(schema) { }

        public string CreateSystemInformation => Schema + "CreateSystemInformation";
        public string GetSystemInformation => Schema + "GetSystemInformation";
        /// <summary>
        /// The only delete in this set; no other item here has a delete name.
        /// </summary>
        public string DeleteSystem => Schema + "DeleteSystem";
        public string CreateSoftwareInformation => Schema + "CreateSoftwareInformation";
        public string GetSoftwareInformation => Schema + "GetSoftwareInformation";
        public string CreateGroup => Schema + "CreateGroup";
        public string GetGroup => Schema + "GetGroup";
        public string GetGroupsBySystem => Schema + "GetGroupsBySystem";
        public string CreateSystemKey => Schema + "CreateSystemKey";
        public string GetSystemKeysBySystem => Schema + "GetSystemKeysBySystem";
        /// <summary>
        /// System keys have a disable name instead of a delete or update name.
        /// </summary>
        public string DisableSystemKey => Schema + "DisableSystemKey";
        public string CreateCryptoKey => Schema + "CreateCryptoKey";
        public string GetCryptoKey => Schema + "GetCryptoKey";
        public string GetCryptoKeysBySystem => Schema + "GetCryptoKeysBySystem";
        public string CreateRandomModifier => Schema + "CreateRandomModifier";
        public string GetRandomModifier => Schema + "GetRandomModifier";
        public string GetRandomModifiersBySystem => Schema + "GetRandomModifiersBySystem";
    }
}

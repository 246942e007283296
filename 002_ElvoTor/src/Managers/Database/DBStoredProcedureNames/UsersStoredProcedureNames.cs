/*
 * Gives the qualified names of the user procedures, covering user records, the password and the
 * rights. Each is the inherited Schema prefix followed directly by the name, for example
 * "[users].SetUserRights".
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [users]
    /// </summary>
    public class UsersStoredProcedureNames : StoredProcedureNamesBase
    {
        public UsersStoredProcedureNames(string schema) : base(schema) { }

        /// <summary>
        /// Password and rights have their own get and set names, apart from CreateUser and
        /// UpdateUser. A change to one does not go through the other procedure.
        /// </summary>
        public string GetPassword => Schema + "GetPassword";
        public string GetUserByID => Schema + "GetUserByID";
        public string GetUserRights => Schema + "GetUserRights";
        public string GetUsersBySystem => Schema + "GetUsersBySystem";
        public string CreateUser => Schema + "CreateUser";
        public string UpdateUser => Schema + "UpdateUser";
        public string SetPassword => Schema + "SetPassword";
        public string SetUserRights => Schema + "SetUserRights";
        public string DeleteUserByID => Schema + "DeleteUserByID";
        public string DeleteUsersBySystem => Schema + "DeleteUsersBySystem";
    }
}

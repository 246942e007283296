/*
 * Gives the qualified names of the user configuration procedures. Each property joins the
 * inherited Schema prefix and the name, so "[userConfiguration]." plus "UpdateUserConfiguration"
 * yields "[userConfiguration].UpdateUserConfiguration".
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [userConfiguration]
    /// </summary>
    public class UserConfigurationStoredProcedureNames : StoredProcedureNamesBase
    {
        public UserConfigurationStoredProcedureNames(string schema) : base(schema) { }

        /// <summary>
        /// Unlike most read procedures in this layer, this name carries no "BySystem" suffix.
        /// </summary>
        public string GetUserConfiguration => Schema + "GetUserConfiguration";
        public string CreateUserConfiguration => Schema + "CreateUserConfiguration";
        public string UpdateUserConfiguration => Schema + "UpdateUserConfiguration";
        public string DeleteUserConfiguration => Schema + "DeleteUserConfiguration";
        public string DeleteUserConfigurationBySystem => Schema + "DeleteUserConfigurationBySystem";
    }
}

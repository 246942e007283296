/*
 * Gives the names of the controller stored procedures: read or delete a system's controllers, and
 * create or update one controller. Each is the base's Schema value with the procedure name
 * appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [controllers]
    /// </summary>
    public class ControllersStoredProcedureNames : StoredProcedureNamesBase
    {
        public ControllersStoredProcedureNames(string schema) : base(schema) { }

        public string GetControllersBySystem => Schema + "GetControllersBySystem";
        public string CreateController => Schema + "CreateController";
        public string UpdateController => Schema + "UpdateController";
        public string DeleteControllersBySystem => Schema + "DeleteControllersBySystem";
    }
}

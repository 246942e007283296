/*
 * Gives the names of the C key task stored procedures, which read or delete tasks by job or by
 * system and create a single task. Each is the base's Schema value with the procedure name
 * appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cKeyTasks]
    /// </summary>
    public class CKeyTasksStoredProcedureNames : StoredProcedureNamesBase
    {
        public CKeyTasksStoredProcedureNames(string schema) : base(schema) { }

        public string GetCKeyTasksByJob => Schema + "GetCKeyTasksByJob";
        public string GetCKeyTasksBySystem => Schema + "GetCKeyTasksBySystem";
        public string CreateCKeyTask => Schema + "CreateCKeyTask";
        public string DeleteCKeyTasksByJob => Schema + "DeleteCKeyTasksByJob";
        public string DeleteCKeyTasksBySystem => Schema + "DeleteCKeyTasksBySystem";
    }
}

/*
 * Gives the names of the hand-in stored procedures: read one hand-in by ID, read or delete a
 * system's hand-ins, and create one. Each name is the base's Schema value with the procedure name
 * appended.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [handIns]
    /// </summary>
    public class HandInsStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandInsStoredProcedureNames(string schema) : base(schema) { }

        public string GetHandInByID => Schema + "GetHandInByID";
        public string GetHandInsBySystem => Schema + "GetHandInsBySystem";
        public string CreateHandIn => Schema + "CreateHandIn";
        public string DeleteHandInsBySystem => Schema + "DeleteHandInsBySystem";
    }
}

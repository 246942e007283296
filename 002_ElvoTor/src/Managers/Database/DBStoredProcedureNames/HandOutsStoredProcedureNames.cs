/*
 * Gives the names of the hand-out stored procedures: read one hand-out by ID, read or delete a
 * system's hand-outs, and create or update one. Each name is the base's Schema value with the
 * procedure name appended directly.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [handOuts]
    /// </summary>
    public class HandOutsStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandOutsStoredProcedureNames(string schema) : base(schema) { }

        public string GetHandOutByID => Schema + "GetHandOutByID";
        public string GetHandOutsBySystem => Schema + "GetHandOutsBySystem";
        public string CreateHandOut => Schema + "CreateHandOut";
        public string UpdateHandOut => Schema + "UpdateHandOut";
        public string DeleteHandOutsBySystem => Schema + "DeleteHandOutsBySystem";
    }
}

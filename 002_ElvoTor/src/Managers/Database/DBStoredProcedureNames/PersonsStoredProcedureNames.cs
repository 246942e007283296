/*
 * Gives the qualified names of the person procedures by joining the inherited Schema prefix and
 * each name, for example "[persons].CreatePerson" when Schema is "[persons].". Each string is
 * rebuilt on every read.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [persons]
    /// </summary>
    public class PersonsStoredProcedureNames : StoredProcedureNamesBase
    {
        public PersonsStoredProcedureNames(string schema) : base(schema) { }

        public string GetPersonsBySystem => Schema + "GetPersonsBySystem";
        public string CreatePerson => Schema + "CreatePerson";
        public string UpdatePerson => Schema + "UpdatePerson";
        public string DeletePerson => Schema + "DeletePerson";
        public string DeletePersonsBySystem => Schema + "DeletePersonsBySystem";
    }
}

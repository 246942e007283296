/*
 * Gives the names of the electronic key stored procedures: read or delete a system's keys, count a
 * person's keys, and create, update or delete one key. Each name is the base's Schema value
 * followed directly by the procedure name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [electronicKeys]
    /// </summary>
    public class ElectronicKeysStoredProcedureNames : StoredProcedureNamesBase
    {
        public ElectronicKeysStoredProcedureNames(string schema) : base(schema) { }

        public string GetElectronicKeysBySystem => Schema + "GetElectronicKeysBySystem";
        public string CountElectronicKeysByPerson => Schema + "CountElectronicKeysByPerson";
        public string CreateElectronicKey => Schema + "CreateElectronicKey";
        public string UpdateElectronicKey => Schema + "UpdateElectronicKey";
        public string DeleteElectronicKey => Schema + "DeleteElectronicKey";
        public string DeleteElectronicKeysBySystem => Schema + "DeleteElectronicKeysBySystem";
    }
}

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
    }
}

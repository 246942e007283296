using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [cylinderGroups]
    /// </summary>
    public class CylinderGroupsStoredProcedureNames : StoredProcedureNamesBase
    {
        public CylinderGroupsStoredProcedureNames(string schema) : base(schema) { }

        public string GetCylinderGroupsBySystem => Schema + "GetCylinderGroupsBySystem";
    }
}

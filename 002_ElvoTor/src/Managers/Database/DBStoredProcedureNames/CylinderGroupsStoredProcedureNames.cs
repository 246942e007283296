/*
 * Gives the names of the cylinder group stored procedures: read or delete a system's groups, and
 * create, update, move or delete single groups. Each is the base's Schema value followed directly
 * by the name.
 */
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
        public string CreateCylinderGroup => Schema + "CreateCylinderGroup";
        public string UpdateCylinderGroup => Schema + "UpdateCylinderGroup";
        /// <summary>
        /// The only name in the set that works on several groups at once without a system key.
        /// </summary>
        public string MoveCylinderGroups => Schema + "MoveCylinderGroups";
        public string DeleteCylinderGroup => Schema + "DeleteCylinderGroup";
        public string DeleteCylinderGroupsBySystem => Schema + "DeleteCylinderGroupsBySystem";
    }
}

/*
 * Gives the qualified names of the RemotePDs procedures by joining the inherited Schema prefix and
 * each name, for example "[remotePDs].CreateRemotePD" when Schema is "[remotePDs].". No separator
 * is inserted.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [remotePDs]
    /// </summary>
    public class RemotePDsStoredProcedureNames : StoredProcedureNamesBase
    {
        public RemotePDsStoredProcedureNames(string schema) : base(schema) { }

        public string GetRemotePDsBySystem => Schema + "GetRemotePDsBySystem";
        public string CreateRemotePD => Schema + "CreateRemotePD";
        public string UpdateRemotePD => Schema + "UpdateRemotePD";
        public string DeleteRemotePDsBySystem => Schema + "DeleteRemotePDsBySystem";
    }
}

/*
 * Gives the names of the encrypted firmware stored procedures: create or update one firmware, and
 * delete all of a system's firmwares. Each name is the base's Schema value followed directly by
 * the procedure name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [encryptedFirmwares]
    /// </summary>
    public class EncryptedFirmwaresStoredProcedureNames : StoredProcedureNamesBase
    {
        public EncryptedFirmwaresStoredProcedureNames(string schema) : base(schema) { }

        public string CreateEncryptedFirmware => Schema + "CreateEncryptedFirmware";
        public string UpdateEncryptedFirmware => Schema + "UpdateEncryptedFirmware";
        public string DeleteEncryptedFirmwaresBySystem => Schema + "DeleteEncryptedFirmwaresBySystem";
    }
}

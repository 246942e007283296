/*
 * Database update 195 adds a nonclustered, non-unique index on AES_SYSTEMKEYS, keyed first by
 * IDSYSTEM and then by IDSYSTEMKEY. Lookups by system, or by system and key together, can seek on
 * it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(195, "Create index AESSYSTEMKEYS_IND_IDSYSTEM_IDSYSTEMKEY for the table AES_SystemKeys")]
    public class DBUpdate_195 : DBUpdateBase
    {
        public DBUpdate_195(): base()
        {
        }

        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Create index AESSYSTEMKEYS_IND_IDSYSTEM_IDSYSTEMKEY for the table AES_SystemKeys
            connection.CreateQuery(@"
            CREATE NONCLUSTERED INDEX [AESSYSTEMKEYS_IND_IDSYSTEM_IDSYSTEMKEY]
            ON [dbo].[AES_SYSTEMKEYS] ([IDSYSTEM], [IDSYSTEMKEY])").Execute();
        }
    }
}

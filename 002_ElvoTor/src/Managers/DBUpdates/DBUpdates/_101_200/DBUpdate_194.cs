/*
 * Database update 194 drops the index AESSYSTEMKEYS_IND_IDSYSTEMKEY from AES_SYSTEMKEYS. Since the
 * runner sorts by ID, this runs before update 195, which builds a two-column index on the same
 * table.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(194, "Drop index AESSYSTEMKEYS_IND_IDSYSTEMKEY for the table AES_SystemKeys")]
    public class DBUpdate_194 : DBUpdateBase
    {
        public DBUpdate_194() :
            base()
        {
        }

        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Drop index AESSYSTEMKEYS_IND_IDSYSTEMKEY for the table AES_SystemKeys
            connection.CreateQuery(@"
            DROP INDEX [AESSYSTEMKEYS_IND_IDSYSTEMKEY] ON [dbo].[AES_SYSTEMKEYS]").Execute();
        }
    }
}

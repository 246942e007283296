/*
 * Database update 199 indexes USERCONFIGURATION by user, configuration identifier and column, in
 * that order, so it has to run after update 198 creates the table.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(199, "Create main index for the Table UserConfiguration")]
    public class DBUpdate_199 : DBUpdateBase
    {
        public DBUpdate_199(): base()
        {
        }

        /// <summary>
        /// The index is not unique: it speeds up lookups but does not stop duplicate rows.
        /// </summary>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Criar Index IDX_USERCONFIGURATION_USERID_CONFIGURATIONID_UCOLUMN
            connection.CreateQuery(@"CREATE NONCLUSTERED INDEX [IDX_USERCONFIGURATION_USERID_CONFIGURATIONID_UCOLUMN]
            ON [dbo].[USERCONFIGURATION] ([USERID], [CONFIGURATIONID], [UCOLUMN])").Execute();
        }
    }
}

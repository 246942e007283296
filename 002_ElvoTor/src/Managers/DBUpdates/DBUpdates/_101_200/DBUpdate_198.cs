/*
 * Database update 198 creates the USERCONFIGURATION table. Each row stores one text value for a
 * user, a configuration identifier and a column number.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(198, "Create Table UserConfiguration")]
    public class DBUpdate_198 : DBUpdateBase
    {
        public DBUpdate_198(): base()
        {
        }

        /// <summary>
        /// The table has no primary key or unique constraint, so duplicate rows are accepted.
        /// UCOLUMN falls back to 1 only when an insert leaves it out.
        /// </summary>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Criar Tabela UserConfiguration
            connection.CreateQuery(@"CREATE TABLE [dbo].[USERCONFIGURATION] (
            [USERID] int NOT NULL,
            [CONFIGURATIONID] varchar(255) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL,
            [UCOLUMN] int NOT NULL DEFAULT ((1)),
            [VALUE] varchar(255) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL
            )").Execute();
        }
    }
}

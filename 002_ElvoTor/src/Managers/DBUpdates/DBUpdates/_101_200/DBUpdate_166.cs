/*
 * Database update 166 removes the index idx_pid_group_id_cylinders from the ELECTRONICCYLINDERS
 * table with a single DROP INDEX statement, run on the connection the update runner passes in.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(166, "Drop Index from the cylinders that uses the PIDGroup field")]
    public class DBUpdate_166 : DBUpdateBase
    {
        public DBUpdate_166() :
            base()
        {
        }

        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            connection.CreateQuery(@"DROP INDEX [idx_pid_group_id_cylinders] ON [dbo].[ELECTRONICCYLINDERS]").Execute();
        }
    }
}

/*
 * Database update 191 creates the procedure [counters].[UpdateCounters], which overwrites the
 * system counter and the key counter with the two integers it is given.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(191, "Create the stored procedure [counters].[UpdateCounters]")]
    public class DBUpdate_191 : DBUpdateBase
    {
        public DBUpdate_191() :
            base()
        {
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so every row in [counters].[COUNTERS] receives both
        /// values, and an empty table is left unchanged without an error.
        /// </summary>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Create the stored procedure [counters].[UpdateCounters]
            connection.CreateQuery(@"CREATE PROCEDURE [counters].[UpdateCounters]
            (@SystemCounter int,
            @KeyCounter int)
            AS
            BEGIN
            SET NOCOUNT ON;


            UPDATE [counters].[COUNTERS]
            SET
            [SYSTEMCOUNTER] = @SystemCounter,
            [KEYCOUNTER] = @KeyCounter
            END").Execute();
        }
    }
}

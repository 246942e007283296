/*
 * Database update 196 creates [users].[DeleteUserByID], which deletes the USERS row whose ID
 * equals the given value.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(196, "Create Stored Procedure [users].[DeleteUserByID]")]
    public class DBUpdate_196 : DBUpdateBase
    {
        public DBUpdate_196():
            base()
        {
        }

        /// <summary>
        /// An ID that matches no row deletes nothing and raises no error. SET NOCOUNT ON suppresses
        /// the affected-row count message.
        /// </summary>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Criar Stored Procedure [users].[DeleteUserByID]
            connection.CreateQuery(@"
            CREATE PROCEDURE [users].[DeleteUserByID]
                @ID  int
            AS
            BEGIN
                SET NOCOUNT ON;
                DELETE FROM [dbo].[USERS]
                WHERE [ID] = @ID
            END").Execute();
        }
    }
}

/*
 * Database update 193 creates or replaces [systems].[GetSystemVersionByMKS]. The procedure returns
 * one row that pairs the system version found for a master key serial with the IDSYSTEMKEY of that
 * version's AES system key of type 1. Because of CREATE OR ALTER, the statement succeeds whether
 * or not the procedure already exists.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(193, "Update the stored procedure [systems].[GetSystemVersionByMKS] to handle already existing systems")]
    public class DBUpdate_193 : DBUpdateBase
    {
        public DBUpdate_193():
            base()
        {
        }

        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Update stored procedure [systems].[GetSystemVersionByMKS]
            connection.CreateQuery(@"
            CREATE OR ALTER   PROCEDURE [systems].[GetSystemVersionByMKS]
                @MasterKeySerial int
            AS
            BEGIN
                SET NOCOUNT ON;
            	DECLARE @SYSTEMVERSION AS SMALLINT
            	DECLARE @IDSYSTEMKEY AS INT

                select @SYSTEMVERSION=[SYSTEMVERSION]
                FROM [dbo].[SYSTEMS]
                WHERE MASTERKEYSERIAL = @MasterKeySerial

            	SELECT @IDSYSTEMKEY=[IDSYSTEMKEY] 
            	FROM [dbo].[AES_SYSTEMKEYS] 
            	WHERE [IDSYSTEMVERSION] = @SYSTEMVERSION AND [SYSTEMKEYTYPE]= 1

            	SELECT @SYSTEMVERSION AS [SYSTEMVERSION], @IDSYSTEMKEY AS [IDSYSTEMKEY]
            
            END").Execute();
        }
    }
}

/*
 * Database update 200 creates [userConfiguration].[CreateUserConfiguration], which inserts a
 * single USERCONFIGURATION row built from its four parameters.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    /// <summary>
    /// Needs the schema from 197. The procedure inserts into the dbo table made by 198.
    /// </summary>
    [DBUpdateInformation(200, "Create storedProcedure [userConfiguration].[CreateUserConfiguration]")]
    public class DBUpdate_200 : DBUpdateBase
    {
        public DBUpdate_200(): base()
        {
        }

        /// <summary>
        /// The INSERT lists every column, so the UCOLUMN default of 1 never applies through this
        /// procedure. Passing NULL for any parameter fails the NOT NULL constraints.
        /// </summary>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Criar Stored Procedure [userConfiguration].[CreateUserConfiguration]
            connection.CreateQuery(@"CREATE PROCEDURE [userConfiguration].[CreateUserConfiguration]
                @UserID int,
                @ConfigurationID varchar(255),
                @UColumn int,
                @Value varchar(255)
            AS
            BEGIN
            SET NOCOUNT ON;
            INSERT INTO [dbo].[USERCONFIGURATION] (USERID, CONFIGURATIONID, UCOLUMN, VALUE) VALUES (@UserID, @ConfigurationID, @UColumn, @Value)
            END").Execute();
        }
    }
}

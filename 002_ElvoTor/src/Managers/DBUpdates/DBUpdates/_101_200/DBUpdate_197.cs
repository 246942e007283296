/*
 * Database update 197 creates the userConfiguration schema, which the procedure created by update
 * 200 belongs to.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(197, "Create Schema [userConfiguration]")]
    public class DBUpdate_197 : DBUpdateBase
    {
        public DBUpdate_197(): base()
        {
        }

        /// <summary>
        /// CREATE SCHEMA must be the only statement in its batch, so this query carries nothing
        /// else.
        /// </summary>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Criar schema [userConfiguration]
            connection.CreateQuery(@"
            CREATE SCHEMA [userConfiguration]").Execute();
        }
    }
}

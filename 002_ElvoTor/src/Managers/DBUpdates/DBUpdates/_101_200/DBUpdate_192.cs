/*
 * Database update 192 calls the stored procedure named by
 * StoredProcedureNames.Counters.CreateCounters to write the initial counters record. It passes one
 * integer value for the system counter and one for the key counter.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.StoredProceduresApplicationClasses;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(192, "Create the Counters record")]
    public class DBUpdate_192 : DBUpdateBase
    {
        public DBUpdate_192():
            base()
        {
        }

         public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            
           // Criar o registo de counters
           var command = connection.CreateCommand(StoredProcedureNames.Counters.CreateCounters);
           command.AddParameter(CreateCounters.SParameters.SystemCounter, DatabaseParameterFieldType.Integer, 2);
           command.AddParameter(CreateCounters.SParameters.KeyCounter, DatabaseParameterFieldType.Integer,  1);
            
            
            // Nothing is read from the result, so it is closed straight away. The update ends once
            // the procedure call returns.
            command.ExecuteQuery().Close();
        }
    }
}

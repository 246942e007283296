/*
 * Gives every system already in the database one controller. It reads all system ids into a list
 * and closes the reader, then calls the create-controller procedure once per id with fixed name,
 * marking, address and port values.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Create controllers for existing systems
  /// </summary>
  [DBUpdateInformation(2008, "Create controllers for existing systems")]
  public class DBUpdate_2008 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create controllers for existing systems
    /// </summary>
    public DBUpdate_2008()
    {
    }

    #endregion
    #region Public methods      
    /// <summary>
    /// Execute the DBUpdate
    /// </summary>
    /// <param name="connection">The connection to use</param>
    public override void Execute(IDatabaseConnection connection)
    {
      //Get systems
      IDatabaseRows databaseRows = connection.CreateQuery("SELECT [SystemId] FROM [programming].[system]").ExecuteQuery();
      // The row count sets how many times the reader is advanced below. Zero systems means no
      // controllers are made.
      int rowCount = databaseRows.CountRows();

      List<int> systems = new List<int>();
      for (int i = 0; i < rowCount; i++)
      {
        // Column 0 of the current row is SystemId, the only column selected; NextRow then moves to
        // the next row.
        int systemId = databaseRows.GetInteger(0);

        systems.Add(systemId);

        databaseRows.NextRow();
      }

      // The reader is closed before any procedure is called, so the inserts are driven by the list
      // and not by the open result set.
      databaseRows.Close();

      // Create controllers for existing systems
      rowCount = systems.Count;
      for (int i = 0; i < rowCount; i++)
      {
        int systemId = systems[i];

        IDatabaseCommand databaseCommand = connection.CreateCommand(StoredProcedureNames.Controllers.CreateController);

        databaseCommand.AddParameter("SystemId", DatabaseParameterFieldType.Integer, systemId);
        databaseCommand.AddParameter("Id", DatabaseParameterFieldType.Integer, 1);
        databaseCommand.AddParameter("Name", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Name, "CLIQ Connect");
        databaseCommand.AddParameter("Marking", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Marking, "");
        databaseCommand.AddParameter("IPAddress", DatabaseParameterFieldType.String, DataModelSizes.Controllers.IPAddress, "");
        databaseCommand.AddParameter("Port", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Port, "52100");

        // The procedure ends by selecting the new ControllerId, so it is run as a query and its
        // result is closed at once. With systems 3 and 7, two controllers are created, one for
        // each.
        databaseCommand.ExecuteQuery().Close();
      }
    }

    #endregion
  }
}

/*
 * Installs a stored procedure that lists every controller of one system and returns all six
 * controller columns.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;
using System.Linq;
using System.Text;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Create Stored Procedure [controllers].[[GetControllersBySystem]]
  /// </summary>
  [DBUpdateInformation(2005, "Create Stored Procedure [controllers].[[GetControllersBySystem]]")]
  public class DBUpdate_2005 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create Stored Procedure [controllers].[[GetControllersBySystem]]
    /// </summary>
    public DBUpdate_2005()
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
      StringBuilder stringBuilder = new StringBuilder();

      stringBuilder.Clear();
      // CREATE OR ALTER lets the update run on a database that already holds the procedure. The
      // single int parameter is the system to filter on.
      stringBuilder.Append("CREATE OR ALTER PROCEDURE " + StoredProcedureNames.Controllers.GetControllersBySystem + "(@SystemId int)" + Environment.NewLine);
      stringBuilder.Append("AS" + Environment.NewLine);
      stringBuilder.Append("BEGIN" + Environment.NewLine);
      stringBuilder.Append("	SET NOCOUNT ON;" + Environment.NewLine);
      // A system with no controllers, or an unknown SystemId, gives an empty result set rather
      // than an error. Rows come in no fixed order because there is no ORDER BY.
      stringBuilder.Append("  SELECT [ControllerId],[Marking],[SystemId],[Name],[IPAddress],[Port] FROM [controllers].[controllers] WHERE [SystemId] = @SystemId" + Environment.NewLine);
      stringBuilder.Append("END" + Environment.NewLine);
      // Executing this only defines the procedure; no rows are read here.
      connection.CreateQuery(stringBuilder.ToString()).Execute();
    }

    #endregion
  }
}

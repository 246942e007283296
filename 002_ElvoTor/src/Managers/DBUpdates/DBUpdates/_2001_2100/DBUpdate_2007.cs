/*
 * Installs a stored procedure that removes all controllers belonging to one system.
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
  /// Create Stored Procedure [controllers].[DeleteControllersBySystem]
  /// </summary>
  [DBUpdateInformation(2007, "Create Stored Procedure [controllers].[DeleteControllersBySystem]")]
  public class DBUpdate_2007 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create Stored Procedure [controllers].[DeleteControllersBySystem]
    /// </summary>
    public DBUpdate_2007()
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
      // The only parameter is the system id. CREATE OR ALTER replaces an existing definition when
      // the update is run again.
      stringBuilder.Append("CREATE OR ALTER PROCEDURE " + StoredProcedureNames.Controllers.DeleteControllersBySystem + "(@SystemId int)" + Environment.NewLine);
      stringBuilder.Append("AS" + Environment.NewLine);
      stringBuilder.Append("BEGIN" + Environment.NewLine);
      stringBuilder.Append("	SET NOCOUNT ON;" + Environment.NewLine);
      // Every row with that SystemId is deleted in one statement, so for a system with three
      // controllers all three go. A system with none leaves the table unchanged and is not an
      // error.
      stringBuilder.Append("  DELETE [controllers].[controllers] WHERE [SystemId] = @SystemId" + Environment.NewLine);
      stringBuilder.Append("END" + Environment.NewLine);
      // Running the script only defines the procedure; no controllers are deleted here.
      connection.CreateQuery(stringBuilder.ToString()).Execute();
    }

    #endregion
  }
}

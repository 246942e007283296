/*
 * Installs a stored procedure that rewrites the editable fields of one controller, found by its id
 * together with its system.
 */
using ElvoTor.DataModel.Sizes;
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
  /// Create Stored Procedure [controllers].[UpdateController]
  /// </summary>
  [DBUpdateInformation(2006, "Create Stored Procedure [controllers].[UpdateController]")]
  public class DBUpdate_2006 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create Stored Procedure [controllers].[UpdateController]
    /// </summary>
    public DBUpdate_2006()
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
      // SystemId is used only to find the row and is never written, so the procedure cannot move a
      // controller to another system. String sizes match DataModelSizes.
      stringBuilder.Append("CREATE OR ALTER PROCEDURE " + StoredProcedureNames.Controllers.UpdateController + " (@ControllerId int, @SystemId int , @Marking nvarchar(" + DataModelSizes.Controllers.Marking + "), @Name nvarchar(" + DataModelSizes.Controllers.Name + "), @IPAddress nvarchar(" + DataModelSizes.Controllers.IPAddress + "), @Port nvarchar(" + DataModelSizes.Controllers.Port + "))" + Environment.NewLine);
      stringBuilder.Append("AS" + Environment.NewLine);
      stringBuilder.Append("BEGIN" + Environment.NewLine);
      // NOCOUNT ON stops the row-count message, so the caller gets no sign of how many rows
      // changed.
      stringBuilder.Append("  SET NOCOUNT ON;" + Environment.NewLine);
      stringBuilder.Append("  UPDATE [controllers].[controllers]" + Environment.NewLine);
      stringBuilder.Append("  SET [Marking] = @Marking,[Name] = @Name,[IPAddress] = @IPAddress,[Port] = @Port" + Environment.NewLine);
      // Both conditions must hold. A ControllerId that belongs to a different system matches no
      // row, and the update then changes nothing and raises no error. For example, controller 5
      // under system 2, called with system 3, is left as it was.
      stringBuilder.Append("  WHERE ControllerId = @ControllerId AND SystemId = @SystemId" + Environment.NewLine);
      stringBuilder.Append("END" + Environment.NewLine);
      connection.CreateQuery(stringBuilder.ToString()).Execute();
    }

    #endregion
  }
}

/*
 * Installs a stored procedure that inserts one controller and returns its new ControllerId as a
 * one-row result set. Running the update again replaces the procedure, because of CREATE OR ALTER.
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
  /// Create Stored Procedure [controllers].[CreateController]
  /// </summary>
  [DBUpdateInformation(2004, "Create Stored Procedure [controllers].[CreateController]")]
  public class DBUpdate_2004 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create Stored Procedure [controllers].[CreateController]
    /// </summary>
    public DBUpdate_2004()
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
      // Parameter lengths come from DataModelSizes, so a longer value is cut to that size when it
      // is passed in, before it reaches the insert.
      stringBuilder.Append("CREATE OR ALTER PROCEDURE " + StoredProcedureNames.Controllers.CreateController + " (@SystemId int, @Marking nvarchar(" + DataModelSizes.Controllers.Marking + "), @Name nvarchar(" + DataModelSizes.Controllers.Name + "), @IPAddress nvarchar(" + DataModelSizes.Controllers.IPAddress + "), @Port nvarchar(" + DataModelSizes.Controllers.Port + "))" + Environment.NewLine);
      stringBuilder.Append("AS" + Environment.NewLine);
      stringBuilder.Append("BEGIN" + Environment.NewLine);
      // NOCOUNT stops the insert's row-count message, so the caller's first result is the
      // ControllerId row.
      stringBuilder.Append("	SET NOCOUNT ON;" + Environment.NewLine);
      stringBuilder.Append("  DECLARE @id int;" + Environment.NewLine);
      stringBuilder.Append("	INSERT INTO [controllers].[controllers] ([Marking],[SystemId],[Name],[IPAddress],[Port])" + Environment.NewLine);
      stringBuilder.Append("	VALUES (@Marking, @SystemId, @Name, @IPAddress, @Port)" + Environment.NewLine);
      // SCOPE_IDENTITY gives the identity made by the insert above in this scope, not one made by
      // a trigger or another session.
      stringBuilder.Append("  SET @id = SCOPE_IDENTITY()" + Environment.NewLine);
      stringBuilder.Append("  SELECT @id AS ControllerId" + Environment.NewLine);
      stringBuilder.Append("END" + Environment.NewLine);
      // The script runs as a batch of its own because CREATE PROCEDURE must open its batch. It
      // installs the procedure and inserts nothing.
      connection.CreateQuery(stringBuilder.ToString()).Execute();
    }

    #endregion
  }
}

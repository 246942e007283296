using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Set DefaultLockchartEditMode as 0 (Cylinders) in configuration table
  /// </summary>
  [DBUpdateInformation(2100, "Set the default lockchart edit mode as Cylinders = 0")]
  public class DBUpdate_2100 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Set DefaultLockchartEditMode as 0 (Cylinders) in configuration table
    /// </summary>
    public DBUpdate_2100()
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
      // There is no WHERE clause, so every configuration row is set to 0. This must run after 2098
      // has added the column.
      connection.CreateQuery("UPDATE [configuration].[configuration] SET [DefaultLockchartEditMode] = 0").Execute();
    }

    #endregion
  }
}

using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Add DefaultLockchartEditMode in configuration table
  /// </summary>
  [DBUpdateInformation(2098, "Add DefaultLockchartEditMode in configuration table")]
  public class DBUpdate_2098 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Add DefaultLockchartEditMode in configuration table
    /// </summary>
    public DBUpdate_2098()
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
      // The new column is NOT NULL, so it needs the DEFAULT for existing configuration rows to be
      // filled with 1. Update 2100 later overwrites every row with 0.
      connection.CreateQuery("ALTER TABLE [configuration].[configuration] ADD [DefaultLockchartEditMode] INT NOT NULL DEFAULT(1)").Execute();
    }

    #endregion
  }
}

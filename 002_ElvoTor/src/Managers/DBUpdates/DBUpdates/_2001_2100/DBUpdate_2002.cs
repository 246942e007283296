using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Create Controllers main Index
  /// </summary>
  [DBUpdateInformation(2002, "Create Controllers main Index")]
  public class DBUpdate_2002 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create Controllers main Index
    /// </summary>
    public DBUpdate_2002()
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
      // SQL Server does not index foreign key columns automatically. This index serves the lookups
      // and deletes by SystemId.
      connection.CreateQuery("CREATE INDEX [IDX_ControllersSystemId] ON [programming].[controllers]([SystemId])").Execute();
    }

    #endregion
  }
}

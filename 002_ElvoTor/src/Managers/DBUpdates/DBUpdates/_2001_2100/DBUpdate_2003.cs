using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Create controllers schema
  /// </summary>
  [DBUpdateInformation(2003, "Create controllers schema")]
  public class DBUpdate_2003 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create controllers schema
    /// </summary>
    public DBUpdate_2003()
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
      // CREATE SCHEMA must be alone in its batch, and it fails if the schema already exists. That
      // is why it is a separate numbered update.
      connection.CreateQuery("CREATE SCHEMA [controllers]").Execute();
    }

    #endregion
  }
}

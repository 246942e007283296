/*
 * Creates the controllers table in the [programming] schema. Each row is one controller, tied to a
 * system row by SystemId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
  /// <summary>
  /// Create Controllers Table
  /// </summary>
  [DBUpdateInformation(2001, "Create Controllers Table")]
  public class DBUpdate_2001 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Create Controllers Table
    /// </summary>
    public DBUpdate_2001()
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
      // IDENTITY(1,1) numbers ControllerId from 1 upward in steps of 1, so the server assigns it
      // rather than the caller. The foreign key rejects any SystemId with no row in
      // [programming].[system], and it blocks deleting a system that still has controllers.
      connection.CreateQuery("CREATE TABLE [programming].[controllers](" +
        "[ControllerId] INT IDENTITY(1,1) NOT NULL,[Marking] NVARCHAR(80),[SystemId] INT NOT NULL,[Name] NVARCHAR(50) NOT NULL,[IPAddress] NVARCHAR(20),[Port] NVARCHAR(5),CONSTRAINT[PKControllerId] PRIMARY KEY NONCLUSTERED" +
        "(" +
        "[ControllerId] ASC" +
        ")," +
        "CONSTRAINT[FKSystemId] FOREIGN KEY([SystemId])" +
        "REFERENCES [programming].[system]([SystemId]))").Execute();
    }

    #endregion
  }
}

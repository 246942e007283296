/*
 * Redefines the procedures that create and update the configuration row so that both write the
 * DefaultLockchartEditMode column. Each procedure is built as text and sent as its own batch, the
 * create one first and then the update one, reusing one StringBuilder.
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
  /// Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support DefaultLockchartEditMode
  /// </summary>
  [DBUpdateInformation(2099, "Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support DefaultLockchartEditMode")]
  public class DBUpdate_2099 : DBUpdateBase
  {
    #region Public constructors

    /// <summary>
    /// Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support DefaultLockchartEditMode
    /// </summary>
    public DBUpdate_2099()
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
      // CREATE OR ALTER replaces the existing procedure in place, so the update works on a
      // database that already has the older definition.
      stringBuilder.Append("CREATE OR ALTER PROCEDURE " + StoredProcedureNames.Configuration.CreateConfiguration + Environment.NewLine);
      stringBuilder.Append("(@CylindersNumber INT," + Environment.NewLine);
      stringBuilder.Append("@CylindersNumberingMode INT," + Environment.NewLine);
      stringBuilder.Append("@KeypadCombinations BIT," + Environment.NewLine);
      stringBuilder.Append("@Marking BIT," + Environment.NewLine);
      stringBuilder.Append("@MinutesToExpireTemporalCard INT," + Environment.NewLine);
      // Category's length comes from DataModelSizes, so a longer value is cut to that size when it
      // is passed in.
      stringBuilder.Append("@Category NVARCHAR(" + DataModelSizes.Configuration.Category + ")," + Environment.NewLine);
      stringBuilder.Append("@HideUponArrivalExpirationDate BIT," + Environment.NewLine);
      stringBuilder.Append("@HideUponEvolutionExpirationDate BIT," + Environment.NewLine);
      // The new parameter is an INT, matching the INT NOT NULL column. Passing NULL makes the
      // insert fail, because an explicit NULL does not fall back to the column default.
      stringBuilder.Append("@DefaultLockchartEditMode INT)" + Environment.NewLine);
      stringBuilder.Append("AS" + Environment.NewLine);
      stringBuilder.Append("BEGIN" + Environment.NewLine);
      stringBuilder.Append("	SET NOCOUNT ON;" + Environment.NewLine);
      // The column list here and the VALUES list below must stay in the same order, since values
      // are matched by position.
      stringBuilder.Append("	INSERT INTO [configuration].[configuration] ([CylindersNumber],[Marking],[CreationDate],[CylindersNumberingMode],[KeypadCombinations],[MinutesToExpireTemporalCard],[Category],[HideUponArrivalExpirationDate],[HideUponEvolutionExpirationDate],[DefaultLockchartEditMode])" + Environment.NewLine);
      // CreationDate is never a parameter: GETUTCDATE stamps each new row with the server's
      // current UTC time.
      stringBuilder.Append("	VALUES (@CylindersNumber, @Marking, GETUTCDATE(), @CylindersNumberingMode, @KeypadCombinations, @MinutesToExpireTemporalCard, @Category, @HideUponArrivalExpirationDate, @HideUponEvolutionExpirationDate, @DefaultLockchartEditMode)" + Environment.NewLine);
      stringBuilder.Append("END");
      // CREATE PROCEDURE must be the first statement of its batch, so the first script is executed
      // before the second one is built.
      connection.CreateQuery(stringBuilder.ToString()).Execute();

      // Clearing empties the builder so the second script does not begin with the first
      // procedure's text.
      stringBuilder.Clear();
      // Parameter sizes again come from DataModelSizes, and @ConfigurationId picks the row to
      // change.
      stringBuilder.Append("CREATE OR ALTER PROCEDURE " + StoredProcedureNames.Configuration.UpdateConfiguration + " (@ConfigurationId INT, @CylindersNumber INT, @CylindersNumberingMode INT,  @KeypadCombinations BIT,  @Marking BIT, @MinutesToExpireTemporalCard INT, @Category NVARCHAR(" + DataModelSizes.Configuration.Category + "), @SerialNumber NVARCHAR(" + DataModelSizes.Configuration.SerialNumber + " ), @Port NVARCHAR( " + DataModelSizes.Configuration.Port + ") , @ProductVersion NVARCHAR(" + DataModelSizes.Configuration.ProductVersion + "), @SystemInformation VARBINARY(MAX), @HideUponArrivalExpirationDate BIT, @HideUponEvolutionExpirationDate BIT,  @DefaultLockchartEditMode INT)" + Environment.NewLine);
      stringBuilder.Append("AS" + Environment.NewLine);
      stringBuilder.Append("BEGIN" + Environment.NewLine);
      stringBuilder.Append("	SET NOCOUNT ON;" + Environment.NewLine);
      stringBuilder.Append("	UPDATE [configuration].[configuration]" + Environment.NewLine);
      // CreationDate is not in SET, so an update keeps the date stamped when the row was created.
      // DefaultLockchartEditMode is overwritten with whatever the caller passes.
      stringBuilder.Append("	SET [CylindersNumber] = @CylindersNumber,[Marking] = @Marking,[CylindersNumberingMode] = @CylindersNumberingMode,[KeypadCombinations] = @KeypadCombinations,[MinutesToExpireTemporalCard] = @MinutesToExpireTemporalCard ,[Category] = @Category,[HideUponArrivalExpirationDate] = @HideUponArrivalExpirationDate,[HideUponEvolutionExpirationDate] = @HideUponEvolutionExpirationDate,[DefaultLockchartEditMode] = @DefaultLockchartEditMode" + Environment.NewLine);
      // Only the row with that ConfigurationId changes; an unknown id updates nothing and raises
      // no error.
      stringBuilder.Append("	WHERE [ConfigurationId] = @ConfigurationId");
      connection.CreateQuery(stringBuilder.ToString()).Execute();
    }

    #endregion
  }
}

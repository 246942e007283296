/*
 * Shows the database connection dialog, then reads the connection information back from the
 * parameter manager. It returns that information only if a connection-settings parameter exists
 * after the dialog call returns, and null otherwise. The parameter manager is fetched from the
 * service locator on first use and cached for later calls.
 */
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Parameters;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Database;

namespace ElvoTor.Actions
{
    public class DatabaseActions : ActionsBase, IDatabaseActions, IActionsBase
    {
        /// <summary>
        /// Backing store for the lazy lookup below; it stays null until parameterManager is first
        /// read.
        /// </summary>
        private IParameterManager parameterManagerInternal { get; set; }

        private IParameterManager parameterManager
        {
            get
            {
                // The lookup runs only while the cached value is null, so a null result from the
                // locator is retried on the next read.
                if (this.parameterManagerInternal == null)
                {
                    this.parameterManagerInternal = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return this.parameterManagerInternal;
            }
        }

        public DatabaseConnectionInformation ShowDatabaseConnectionSettings()
        {
            LogManager.LogTechnical(ElvoTor.Properties.TranslationStrings.Language.TAG_DatabaseView_Debug_EnterMethod);
            ViewManager.ShowViewDialog<ViewDatabaseConnection>((string)ElvoTor.Properties.TranslationStrings.Language.Default["TAG_DatabaseViewDatabaseConnectionTitle"]);
            // The check comes after the dialog call, so it sees whatever parameters exist at that
            // point.
            if (!this.parameterManager.ExistsParameter<DatabaseManagerDBConnectionsSettingsDefinedParameter>())
            {
                LogManager.LogTechnical(ElvoTor.Properties.TranslationStrings.Language.TAG_DatabaseView_Debug_ExitNegative);
                return null;
            }
            LogManager.LogTechnical(ElvoTor.Properties.TranslationStrings.Language.TAG_DatabaseView_Debug_ExitPositive);
            return this.parameterManager.GetParameter<DatabaseManagerDBConnectionsSettingsDefinedParameter>().DBConnectionInformation;
        }
    }
}

using System.IO;
using System.Reflection;

namespace ElvoTor.Managers.DBUpdates.Utils
{
    /// <summary>
    /// Reads the SQL scripts of the DB updates, embedded in the program under
    /// Managers/DBUpdates/Scripts: Queries/DBUpdate_{id}.sql and StoredProcedures/DBUpdate_{id}.sql,
    /// with _{index} after the id when an update has several
    /// </summary>
    public static class DBUpdatesUtils
    {
        #region Constants
        private const string SCRIPTS_RESOURCES_PREFIX = "ElvoTor.src.Managers.DBUpdates.Scripts.";
        #endregion

        /// <summary>
        /// Get the query script of a DB update
        /// </summary>
        /// <param name="dbUpdateId">The DB update id</param>
        /// <param name="index">The script index, 0 when the update has one</param>
        /// <returns>The script</returns>
        public static string GetRunQuery(int dbUpdateId, int index = 0)
        {
            return GetScript("Queries", dbUpdateId, index);
        }

        /// <summary>
        /// Get the stored procedure script of a DB update
        /// </summary>
        /// <param name="dbUpdateId">The DB update id</param>
        /// <param name="index">The script index, 0 when the update has one</param>
        /// <returns>The script</returns>
        public static string GetRunStoredProcedure(int dbUpdateId, int index = 0)
        {
            return GetScript("StoredProcedures", dbUpdateId, index);
        }

        private static string GetScript(string folder, int dbUpdateId, int index)
        {
            string resourceName = $"{SCRIPTS_RESOURCES_PREFIX}{folder}.DBUpdate_{dbUpdateId}{(index > 0 ? "_" + index : "")}.sql";

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException(resourceName);
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}

/*
 * Tests the database layer: the demo database used in demo mode, backwards storage documents kept
 * as gzip-compressed XML, and several DB updates run against a RecordingConnection. That
 * connection answers reads with prepared DataTables and records every command it executes. It also
 * covers the DB updates manager driven by a fake database manager, and the SQL Server manager's
 * connection string, connection file and server check. The constructor registers managers afresh
 * for each test, and tests needing demo or normal mode register those on top. Messages published
 * while updates run are collected in _messages, so their order and counts can be asserted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using ElvoTor.AppFlow;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Demo;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200;
using ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100;
using ElvoTor.Managers.DBUpdates.Exceptions;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Messages;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Shares the collection with the other ServiceLocator tests so the global registrations are
    /// never replaced under a running test.
    /// </summary>
    [Collection("ServiceLocator")]
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Stands for a SQL Server database on which the DB updates up to an id are applied; its
        /// connections are the demo database's.
        /// </summary>
        private class AppliedUpToDatabaseManager : IDatabaseManager
        {
            /// <summary>
            /// Every DB update id up to and including this value counts as applied; the manager
            /// then offers only higher ids as pending.
            /// </summary>
            private readonly int _highestApplied;

            /// <summary>
            /// With the default of 0 for failingDBUpdate, no id the tests use fails.
            /// </summary>
            public AppliedUpToDatabaseManager(int highestApplied, int failingDBUpdate = 0)
            {
                _highestApplied = highestApplied;
                FailingDBUpdate = failingDBUpdate;
            }

            public int FailingDBUpdate { get; private set; }
            /// <summary>
            /// Holds the ids in the order SaveDBUpdatedApplied accepted them; the failing id is
            /// never added.
            /// </summary>
            public List<int> Saved { get; } = new List<int>();
            public DatabaseConnectionInformation DatabaseConnectionInformation { get; set; }

            public int GetHighestDBUpdateApplied() => _highestApplied;
            /// <summary>
            /// Demo connections let each DB update run its own database calls without a server.
            /// </summary>
            public IDatabaseConnection GenerateDatabaseConnection(bool openConnection) => new DemoDatabaseConnection();
            public TransactionScope GenerateTransactionScope() => new TransactionScope();
            public TransactionScope GenerateAsyncTransactionScope() => new TransactionScope();
            public bool IsDBUpdateApplied(int id, IDatabaseConnection connection) => id <= _highestApplied;
            public bool IsDBUpdateApplied(int id) => id <= _highestApplied;

            public void SaveDBUpdatedApplied(IDatabaseConnection connection, int idDBUpdate, string dbUpdateDescription)
            {
                // Throwing here, after the update itself has run, makes the failure happen at the
                // moment the update would be recorded as applied.
                if (idDBUpdate == FailingDBUpdate)
                {
                    throw new InvalidOperationException();
                }
                Saved.Add(idDBUpdate);
            }

            public bool ExistsServer() => true;
            public bool ExistsDatabase() => true;
            public void CreateDatabase() { }
            public bool ExistsTable(string tableName) => true;
            public void GenerateDBUpdatesInfrastructure() { }
            public void DisableIndex(string indexName, string tableName) { }
            public void EnableIndex(string indexName, string tableName) { }
            public bool TestConnection(DatabaseConnectionInformation dbConnectionInfo) => true;
        }

        /// <summary>
        /// A connection whose reads answer with the table given for their query or procedure, and
        /// which records each execution with its parameters.
        /// </summary>
        private class RecordingConnection : IDatabaseConnection, IDatabaseQuery, IDatabaseCommand
        {
            /// <summary>
            /// These two fields hold only the latest query or command. Starting another one
            /// replaces both, so one instance handles a single command at a time.
            /// </summary>
            private string _text;
            private Dictionary<string, object> _parameters;

            /// <summary>
            /// Chooses the DataTable for a read from its query text or procedure name; it must be
            /// set before any ExecuteQuery call.
            /// </summary>
            public Func<string, DataTable> Results { get; set; }
            /// <summary>
            /// Each entry pairs the executed text with its own parameter dictionary; every Start
            /// makes a new dictionary, so earlier entries keep their values.
            /// </summary>
            public List<KeyValuePair<string, Dictionary<string, object>>> Executed { get; } = new List<KeyValuePair<string, Dictionary<string, object>>>();

            public void Open() { }
            public bool ExistsTable(string tableName) => true;
            public void Dispose() { }
            public IDatabaseQuery CreateQuery(string query) => Start(query);
            public IDatabaseCommand CreateCommand(string storedProcedureName) => Start(storedProcedureName);

            /// <summary>
            /// Returns itself so the same object acts as connection, query and command.
            /// </summary>
            private RecordingConnection Start(string text)
            {
                _text = text;
                _parameters = new Dictionary<string, object>();
                return this;
            }

            /// <summary>
            /// All AddParameter overloads ignore type and size and keep only name and value; adding
            /// a name twice keeps the last value.
            /// </summary>
            IDatabaseQuery IDatabaseQuery.AddParameter(string name, DatabaseParameterFieldType type, object value) => AddParameter(name, value);
            IDatabaseCommand IDatabaseCommand.AddParameter(string name, DatabaseParameterFieldType type, object value) => AddParameter(name, value);
            IDatabaseCommand IDatabaseCommand.AddParameter(string name, DatabaseParameterFieldType type, int size, object value) => AddParameter(name, value);

            private RecordingConnection AddParameter(string name, object value)
            {
                _parameters[name] = value;
                return this;
            }

            /// <summary>
            /// Only Execute records; reads through ExecuteQuery are not listed in Executed. Every
            /// execution reports one affected row.
            /// </summary>
            public int Execute()
            {
                Executed.Add(new KeyValuePair<string, Dictionary<string, object>>(_text, _parameters));
                return 1;
            }

            public IDatabaseRows ExecuteQuery() => new DatabaseRows(Results(_text));

            /// <summary>
            /// Runs the field indexer over the rows so that code reading fields by indexer position
            /// finds the prepared columns.
            /// </summary>
            public IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer)
            {
                IDatabaseRows rows = ExecuteQuery();
                fieldIndexer.GenerateFieldIndexes(rows);
                return rows;
            }
        }

        /// <summary>
        /// Progress is stored as "applied/total" and completion as "done", in publishing order.
        /// </summary>
        private readonly List<string> _messages = new List<string>();

        /// <summary>
        /// The connection file written next to the executable when connection information is set;
        /// Dispose removes it.
        /// </summary>
        private static string ConnectionFilePath => Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetExeLocation(), "DatabaseConnection.dat");

        /// <summary>
        /// Registering the managers here also makes ILocationManager available to
        /// ConnectionFilePath in Dispose.
        /// </summary>
        public DatabaseTests()
        {
            new AppController().RegisterManagers();
        }

        public void Dispose()
        {
            // File.Delete does nothing when the file is absent, so tests that never write it are
            // unaffected.
            File.Delete(ConnectionFilePath);
        }

        private static int FreeLoopbackPort()
        {
            // Port 0 lets the system choose a free loopback port. Stopping the listener leaves
            // that port with nothing answering.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static byte[] CompressedDocument(string xml)
        {
            MemoryStream compressed = new MemoryStream();
            // Disposing the writer also disposes the GZipStream, which writes the gzip trailer;
            // MemoryStream.ToArray still works after the stream is closed.
            using (StreamWriter writer = new StreamWriter(new GZipStream(compressed, CompressionMode.Compress)))
            {
                writer.Write(xml);
            }
            return compressed.ToArray();
        }

        /// <summary>
        /// Builds one object column per public field of the field indexer, so column names match
        /// what the indexer looks up. Every row gets IDSystem 1 before fillRow sets the rest, and
        /// unset columns stay DBNull.
        /// </summary>
        private static DataTable RowsOf<TFieldIndexer>(params Action<DataRow>[] fillRows)
        {
            DataTable table = new DataTable();
            foreach (System.Reflection.FieldInfo column in typeof(TFieldIndexer).GetFields())
            {
                table.Columns.Add(column.Name, typeof(object));
            }
            foreach (Action<DataRow> fillRow in fillRows)
            {
                DataRow row = table.Rows.Add();
                row["IDSystem"] = 1;
                fillRow(row);
            }
            return table;
        }

        private IDBUpdatesManager DBUpdatesManagerAppliedUpTo(AppliedUpToDatabaseManager databaseManager)
        {
            // The fake has to be registered before IDBUpdatesManager is resolved so that the
            // manager works against it.
            ServiceLocator.Current.RegisterService<IDatabaseManager>(databaseManager);

            IMessageManager messageManager = ServiceLocator.Current.GetService<IMessageManager>();
            messageManager.Subscribe<DBUpdateAppliedMessage>(message => _messages.Add($"{message.NumberOfDBUpdatesApplied}/{message.NumberOfDBUpdatesToApply}"));
            messageManager.Subscribe<DBUpdatesDoneMessage>(message => _messages.Add("done"));

            return ServiceLocator.Current.GetService<IDBUpdatesManager>();
        }

        [Fact]
        public void DemoDatabaseIsPreparedWithNoPendingDBUpdates()
        {
            AppController appController = new AppController();
            appController.RegisterDemoModeManagers();
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<DBUpdatesDoneMessage>(message => _messages.Add("done"));

            // PrepareDatabase succeeds in demo mode, leaves no pending updates and publishes the
            // done message exactly once.
            Assert.True(appController.PrepareDatabase());
            Assert.Empty(ServiceLocator.Current.GetService<IDBUpdatesManager>().LoadDBUpdatesInformation());
            Assert.Equal(new[] { "done" }, _messages);
        }

        [Fact]
        public void DemoDatabaseGivesNewIDsToCreatesAndFindsNoRows()
        {
            new AppController().RegisterDemoModeManagers();

            using (IDatabaseConnection connection = ServiceLocator.Current.GetService<IDatabaseManager>().GenerateDatabaseConnection(true))
            {
                // The demo database answers a create with a new id, and two creates through
                // different procedures get different ids.
                int firstID = connection.CreateCommand("[persons].CreatePerson").AddParameter("idSystem", DatabaseParameterFieldType.Integer, 1).ExecuteQuery().GetInteger(0);
                int secondID = connection.CreateCommand("[keyLines].spCreateKeyLine").ExecuteQuery().GetInteger(0);

                Assert.NotEqual(firstID, secondID);
                // Count queries read 0, updates report one affected row and list queries return no
                // rows.
                Assert.Equal(0, connection.CreateCommand("[mechanicalKeys].spCountMechanicalKeysByPerson").ExecuteQuery().GetInteger(0));
                Assert.Equal(1, connection.CreateCommand("[controllers].UpdateController").Execute());
                Assert.Equal(0, connection.CreateCommand("[controllers].GetControllersBySystem").ExecuteQuery().CountRows());
            }
        }

        [Fact]
        public void BackwardsStorageDocumentGivesAFieldOfEachItem()
        {
            new AppController().RegisterDemoModeManagers();
            // The second item has no StoreName attribute.
            byte[] data = CompressedDocument("<Items><Item StoreName=\"Door\" AGId=\"7\"/><Item AGId=\"9\"/></Items>");
            BackwardsStorageDocument document = new BackwardsStorageDocument(1, BackwardsStorageDocumentType.ELS, data, BackwardsStorageDocumentType.None, null);

            // A missing string attribute comes back as "", and AGId values are read as integers 7
            // and 9.
            Assert.Equal(new[] { "Door", "" }, document.GetItemsField<string>("StoreName"));
            Assert.Equal(new[] { 7, 9 }, document.GetItemsField<int>("AGId"));
            // With None and null as its last two arguments the document reports an empty last
            // document, whose fields read as an empty list.
            Assert.True(document.IsLastDocumentEmpty());
            Assert.Empty(document.LastGetItemsField<int>("AGId"));
            // The demo backwards storage holds no stored document, so its type is None.
            Assert.Equal(BackwardsStorageDocumentType.None, ServiceLocator.Current.GetService<IBackwardsStorageManager>().GetDocumentInDatabase(1).DocumentType);
        }

        [Fact]
        public void ScheduleMaxSizeIsRecoveredFromTheStoredA2BDocument()
        {
            // One cancellation info row with id 5 drives the update; the document table holds the
            // compressed A2B items for system 5.
            DataTable documents = new DataTable();
            documents.Columns.Add("CancellationInfoID", typeof(int));
            documents.Rows.Add(5);
            DataTable document = new DataTable();
            document.Columns.Add("IDSystem", typeof(int));
            document.Columns.Add("DocumentType", typeof(byte));
            document.Columns.Add("Data", typeof(byte[]));
            document.Rows.Add(5, (byte)BackwardsStorageDocumentType.A2B, CompressedDocument(
                "<Items><Item scheduleID=\"7\" scheduleZoneID=\"3\" AES_A2BKeyID=\"10\" AES_ELSKeyID=\"7\" AES_ELSV2KeyID=\"0\"/>" +
                "<Item scheduleID=\"5\" scheduleZoneID=\"2\" AES_A2BKeyID=\"11\" AES_ELSKeyID=\"0\" AES_ELSV2KeyID=\"5\"/>" +
                "<Item scheduleID=\"8\" scheduleZoneID=\"4\" AES_A2BKeyID=\"12\" AES_ELSKeyID=\"0\" AES_ELSV2KeyID=\"0\"/></Items>"));
            // Reads whose text contains GetDocumentBySystem get the document; every other read
            // gets the list of ids.
            RecordingConnection connection = new RecordingConnection { Results = text => text.Contains("GetDocumentBySystem") ? document : documents };

            new DBUpdate_2048().Execute(connection);

            // Each command carries scheduleZoneID as ScheduleMaxSize, 5 as CancellationInfoID and
            // AES_A2BKeyID as ElectronicKeyID. The third item, with AES_ELSKeyID and
            // AES_ELSV2KeyID both 0, produces no command.
            Assert.Equal(new[] { "3,5,10", "2,5,11" }, connection.Executed.Select(execution => string.Join(",", execution.Value["ScheduleMaxSize"], execution.Value["CancellationInfoID"], execution.Value["ElectronicKeyID"])));
        }

        [Fact]
        public void OfflineRevalidationPeriodKeepsItsHoursAndMinutesInTheNewEncoding()
        {
            DataTable setting = new DataTable();
            setting.Columns.Add("Value", typeof(int));
            // The stored value is 1 in bits 16 and up with 30 in the low byte, that is 65536 + 30
            // = 65566.
            setting.Rows.Add((1 << 16) | 30);
            RecordingConnection connection = new RecordingConnection { Results = text => setting };

            new DBUpdate_2086().Execute(connection);

            // After the update the 1 stays in bits 16 and up while 30 moves to bits 8 to 15: 65536
            // + 7680 = 73216. It is written once, under KeyName RevalidationPeriodOffline.
            Assert.Equal((1 << 16) | (30 << 8), connection.Executed.Single().Value["Value"]);
            Assert.Equal("RevalidationPeriodOffline", connection.Executed.Single().Value["KeyName"]);
        }

        [Fact]
        public void ConnectionStringCarriesThePortOnlyWhenGiven()
        {
            // Normal mode registers the SQL Server database manager, whose connection string is
            // what this test reads.
            new AppController().RegisterNormalModeManagers();
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            int port = FreeLoopbackPort();
            StringWriter console = new StringWriter();
            TextWriter standardOutput = Console.Out;
            // Two threads write to the console at once, so output goes through a synchronized
            // wrapper. Reads lock that same wrapper so ToString does not run during a write.
            TextWriter synchronizedConsole = TextWriter.Synchronized(console);
            Func<string> written = () => { lock (synchronizedConsole) { return console.ToString(); } };
            Console.SetOut(synchronizedConsole);

            try
            {
                // Each attempt runs on a background thread that is never joined; the test only
                // needs the connection string printed to the console. Background threads do not
                // keep the process alive while an attempt is still connecting.
                new Thread(() => databaseManager.TestConnection(new DatabaseConnectionInformation("127.0.0.1", "ElvoTor", "sa", "secret", port.ToString()))) { IsBackground = true }.Start();
                new Thread(() => databaseManager.TestConnection(new DatabaseConnectionInformation("127.0.0.1", "ElvoTor", "sa", "secret", ""))) { IsBackground = true }.Start();
                // Waits up to ten seconds for both connection strings; SpinUntil does not fail on
                // timeout, so a missing line shows up in the assertions below.
                SpinWait.SpinUntil(() => Regex.Matches(written(), "Data Source[^\r\n]*").Count == 2, TimeSpan.FromSeconds(10));
            }
            finally
            {
                // Restored in finally so later tests write to the real console even if waiting
                // throws.
                Console.SetOut(standardOutput);
            }

            // Sorting by length puts the string without a port first, since the other adds a comma
            // and the port after the server.
            string[] connectionStrings = Regex.Matches(written(), "Data Source[^\r\n]*").Cast<Match>().Select(match => match.Value).OrderBy(value => value.Length).ToArray();
            // With an empty port the server name stands alone; this string connects to the master
            // catalog and carries no password field.
            Assert.Equal("Data Source = 127.0.0.1;Integrated Security = False;Initial Catalog = master;User Id = sa;MultipleActiveResultSets = True;Connection Timeout = 120; ", connectionStrings[0]);
            Assert.StartsWith($"Data Source = 127.0.0.1,{port};Integrated Security = False;", connectionStrings[1]);
        }

        [Fact]
        public void ConnectionInformationIsSavedProtectedAndReadBack()
        {
            new AppController().RegisterNormalModeManagers();

            // Setting the connection information writes the connection file, which a separate
            // DatabaseConnectionFile then reads back.
            ServiceLocator.Current.GetService<IDatabaseManager>().DatabaseConnectionInformation = new DatabaseConnectionInformation("127.0.0.1", "ElvoTor", "sa", "secret", "1433");
            DatabaseConnectionInformation readBack = new DatabaseConnectionFile(ServiceLocator.Current.GetService<ILocationManager>()).LoadDatabaseConnectionFile();

            // The password must not appear as plain text in the file.
            Assert.DoesNotContain("secret", File.ReadAllText(ConnectionFilePath));
            // After loading, GetData on each value gives back the original server, database, user,
            // password and port.
            Assert.Equal(new[] { "127.0.0.1", "ElvoTor", "sa", "secret", "1433" }, new[] { readBack.ServerName, readBack.DatabaseName, readBack.Username, readBack.Password, readBack.Port }.Select(value => value.GetData()));
        }

        [Fact]
        public async Task ServerDoesNotExistWhenNoServerAnswers()
        {
            new AppController().RegisterNormalModeManagers();
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            // Empty credentials and a port where nothing listens, so no server can answer.
            databaseManager.DatabaseConnectionInformation = new DatabaseConnectionInformation("127.0.0.1", "ElvoTor", "", "", FreeLoopbackPort().ToString());

            // Run on the thread pool so the wait below can bound it instead of blocking the test.
            Task<bool> existsServer = Task.Run(() => databaseManager.ExistsServer());

            // WhenAny returns existsServer only if it finished first; otherwise the test fails
            // after five minutes rather than hanging.
            Assert.Same(existsServer, await Task.WhenAny(existsServer, Task.Delay(TimeSpan.FromMinutes(5))));
            Assert.False(await existsServer);
        }

        [Fact]
        public void WrongLockchartAccessesOfKeyLinesAreRewrittenToTheCylinderDefault()
        {
            // One system with ID 1; the SELECT read returns this table.
            DataTable systems = new DataTable();
            systems.Columns.Add("ID", typeof(int));
            systems.Columns.Add("SystemNumber", typeof(string));
            systems.Rows.Add(1, "1");
            DataTable keyLines = RowsOf<KeyLineFieldIndexer>(row => row["ID"] = 3, row => row["ID"] = 4, row => row["ID"] = 5);
            // One EM cylinder with ID 8 at accesses index 1; both list size arrays are 24 zero
            // bytes.
            DataTable cylinders = RowsOf<CylinderFieldIndexer>(row => { row["ID"] = 8; row["AccessesIndex"] = 1; row["Type"] = (byte)CylinderType.EM; row["ListSizesA"] = row["ListSizesB"] = new byte[24]; });
            DataTable accesses = RowsOf<AccessesFieldIndexer>(
                row => { row["KeyType"] = (byte)AccessesKeyType.KeyLine; row["IDKey"] = 4; row["FirstIndex"] = 1; row["AccessesData"] = new byte[] { (byte)AccessType.ON, (byte)AccessType.None }; },
                row => { row["KeyType"] = (byte)AccessesKeyType.KeyLine; row["IDKey"] = 5; row["FirstIndex"] = 1; row["AccessesData"] = new byte[] { (byte)AccessType.OFF, (byte)AccessType.Disabled }; });
            RecordingConnection connection = new RecordingConnection
            {
                Results = text => text.StartsWith("SELECT") ? systems : text.EndsWith("GetKeyLinesBySystem") ? keyLines : text.EndsWith("GetCylindersBySystem") ? cylinders : text.EndsWith("GetAccessesBySystem") ? accesses : new DataTable()
            };

            new DBUpdate_1140().Execute(connection);

            Assert.Equal(new[] { "CreateAccesses 3", "UpdateAccesses 4" }, connection.Executed.Select(command => command.Key.Substring(command.Key.LastIndexOf('.') + 1) + " " + command.Value["idKey"]));
            Assert.All(connection.Executed, command => Assert.Equal(new byte[] { (byte)AccessType.OFF, (byte)AccessType.Disabled }, command.Value["accessesData"]));
        }

        [Fact]
        public void KeyGroupOfAKeyLineWithNoAccessesGetsItsRecordAfterTheKeyLines()
        {
            DataTable systems = new DataTable();
            systems.Columns.Add("ID", typeof(int));
            systems.Columns.Add("SystemNumber", typeof(string));
            systems.Rows.Add(1, "1");
            DataTable keyLines = RowsOf<KeyLineFieldIndexer>(row => row["ID"] = 3);
            DataTable keyGroups = RowsOf<KeyGroupFieldIndexer>(row => { row["ID"] = 6; row["IDKeyLine"] = 3; });
            DataTable cylinders = RowsOf<CylinderFieldIndexer>(row => { row["ID"] = 8; row["AccessesIndex"] = 1; row["Type"] = (byte)CylinderType.EM; row["ListSizesA"] = row["ListSizesB"] = new byte[24]; });
            RecordingConnection connection = new RecordingConnection
            {
                Results = text => text.StartsWith("SELECT") ? systems : text.EndsWith("GetKeyLinesBySystem") ? keyLines : text.EndsWith("GetKeyGroupsBySystem") ? keyGroups : text.EndsWith("GetCylindersBySystem") ? cylinders : RowsOf<AccessesFieldIndexer>()
            };

            new DBUpdate_1140().Execute(connection);

            // Both records are created, the key line's before its key group's.
            Assert.Equal(new[] { "CreateAccesses 3", "CreateAccesses 6" }, connection.Executed.Select(command => command.Key.Substring(command.Key.LastIndexOf('.') + 1) + " " + command.Value["idKey"]));
        }

        [Fact]
        public void EachExistingSystemGetsOneController()
        {
            DataTable systems = new DataTable();
            // The systems read here uses a SystemId column, and two systems are given.
            systems.Columns.Add("SystemId", typeof(int));
            systems.Rows.Add(1);
            systems.Rows.Add(2);
            List<string> run = new List<string>();
            // run sees only texts passed through Results, that is, reads made with ExecuteQuery;
            // CreateController is counted there.
            RecordingConnection connection = new RecordingConnection { Results = text => { run.Add(text); return text.StartsWith("SELECT") ? systems : new DataTable(); } };

            new DBUpdate_2008().Execute(connection);

            // One CreateController per system, so two in all.
            Assert.Equal(2, run.Count(text => text.EndsWith("CreateController")));
        }

        [Fact]
        public void PendingDBUpdatesAboveTheHighestAppliedAreAppliedInOrder()
        {
            // Applied up to 2097, so the manager is expected to offer 2098 to 2100 as pending.
            AppliedUpToDatabaseManager databaseManager = new AppliedUpToDatabaseManager(2097);
            IDBUpdatesManager dbUpdatesManager = DBUpdatesManagerAppliedUpTo(databaseManager);

            List<DBUpdateInfo> pending = dbUpdatesManager.LoadDBUpdatesInformation();
            dbUpdatesManager.ApplyDBUpdates(pending, false);

            Assert.Equal(new[] { 2098, 2099, 2100 }, pending.Select(dbUpdate => dbUpdate.ID));
            Assert.Equal(new[] { 2098, 2099, 2100 }, databaseManager.Saved);
            // One progress message per update, counting up over the total of 3, then the done
            // message.
            Assert.Equal(new[] { "1/3", "2/3", "3/3", "done" }, _messages);
        }

        [Fact]
        public void MigrationLeavesTheDoneMessageToTheCaller()
        {
            IDBUpdatesManager dbUpdatesManager = DBUpdatesManagerAppliedUpTo(new AppliedUpToDatabaseManager(2098));

            // With true as the second argument, progress messages are still published but the done
            // message is not.
            dbUpdatesManager.ApplyDBUpdates(dbUpdatesManager.LoadDBUpdatesInformation(), true);

            Assert.Equal(new[] { "1/2", "2/2" }, _messages);
        }

        [Fact]
        public void FailingDBUpdateIsReportedWithItsId()
        {
            // Saving 2099 throws, after 2098 has been saved.
            AppliedUpToDatabaseManager databaseManager = new AppliedUpToDatabaseManager(2097, 2099);
            IDBUpdatesManager dbUpdatesManager = DBUpdatesManagerAppliedUpTo(databaseManager);

            DBUpdatesManagerApplyDBUpdatesException exception = Assert.Throws<DBUpdatesManagerApplyDBUpdatesException>(() => dbUpdatesManager.ApplyDBUpdates(dbUpdatesManager.LoadDBUpdatesInformation(), false));

            // The exception names the failing update. Only 2098 is saved and only the first
            // progress message is published, so 2100 never runs and no done message follows.
            Assert.Equal(2099, exception.DBUpdate);
            Assert.Equal(new[] { 2098 }, databaseManager.Saved);
            Assert.Equal(new[] { "1/3" }, _messages);
        }
    }
}

/*
 * Finds the database updates that have not run yet and applies them. LoadDBUpdatesInformation
 * reads the highest update ID already recorded and scans the exported types of the managers
 * assembly for DBUpdateBase subclasses that carry a DBUpdateInformationAttribute. It returns those
 * with a higher ID, sorted in ascending order. ApplyDBUpdates takes such a list, creates each type
 * from the same assembly by its full name, and runs it in its own connection and transaction
 * scope; it records each update as applied and reports progress through the message manager. Each
 * public method wraps any failure in its own exception type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DataModel.FieldName;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Messages;
using System.Transactions;
using ElvoTor.Utils.DependencyInjection;
using System.Reflection;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.Exceptions;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates
{
    public class DBUpdatesManager : ManagerBase, IDBUpdatesManager
    {
        
        #region Constructors

        public DBUpdatesManager()
        {
        }
        
        #endregion
        
        #region Attributes and Properties
        
        /// <summary>
        /// Resolved from the service locator on first use and then cached; the location and message
        /// managers below follow the same lazy pattern.
        /// </summary>
        private IDatabaseManager _databaseManager;
        private IDatabaseManager DatabaseManager
        {
            get {
                if (_databaseManager == null)
                {
                    _databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }
                return  _databaseManager;
            }
        }
        
        /// <summary>
        /// Supplies the executable's folder, from which the path to the managers assembly is built.
        /// </summary>
        private ILocationManager _locationManager;
        private ILocationManager LocationManager
        {
            get {
                if (_locationManager == null)
                {
                    _locationManager = ServiceLocator.Current.GetService<ILocationManager>();
                }
                return _locationManager;
            }
        }
        
        /// <summary>
        /// Receives the progress message sent after each update and the final done message.
        /// </summary>
        private IMessageManager _messageManager;
        private IMessageManager MessageManager
        {
            get {
                if (_messageManager == null)
                {
                    _messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }
                return _messageManager;
            }
        }
        
        #endregion
        
        #region Methods
        
        /// <summary>
        /// Returns whether the DB updates table exists. If the check itself fails, it throws
        /// DBUpdatesManagerCheckInfrastructureException rather than returning false.
        /// </summary>
        public bool CheckInfrastructure() 
        {
            try {
                return DatabaseManager.ExistsTable(DBTableNames.DBUpdatesTable);
            }
            catch(Exception ex)
            {
                throw new DBUpdatesManagerCheckInfrastructureException(ex);
            }
        }
        
        /// <summary>
        /// Hands creation of the DB updates infrastructure to the database manager and wraps any
        /// error in DBUpdatesManagerCreateInfrastructureException.
        /// </summary>
        public void GenerateInfrastructure()
        {
            try
            {
                DatabaseManager.GenerateDBUpdatesInfrastructure();
            }
            catch(Exception ex)
            {  
                throw new DBUpdatesManagerCreateInfrastructureException(ex);
            }
        }

        /// <summary>
        /// Selection is by ID only: an update is pending when its attribute ID is greater than the
        /// highest applied ID, so an update added with a lower ID is never returned. For example,
        /// with 195 as the highest applied ID, the classes for 196 to 200 are returned and those
        /// for 166 to 195 are skipped.
        /// </summary>
        public List<DBUpdateInfo> LoadDBUpdatesInformation()
        {
            try
            {
            // Obter a ultima atualizacao aplicada
            int dbUpdateApplied = DatabaseManager.GetHighestDBUpdateApplied();
            
            // inicializar a lista de DBUpdates
            List<DBUpdateInfo> dbUpdates = new List<DBUpdateInfo>();
            
            // Ir buscar as classes exportadas
            Type[] myClasses;
            try
            {
                // The path joins the executable folder, the bin folder name, a directory separator
                // and the managers DLL name. ApplyDBUpdates builds the same path, which is why the
                // TypeFullName values collected here resolve there.
                myClasses = Assembly.LoadFile(Path.Combine(LocationManager.GetExeLocation(), $"{AssemblyFolderNames.BinFolder}{Path.DirectorySeparatorChar}{AssemblyFileNames.ManagersDLLName}")).GetExportedTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Where the WPF assemblies can't be loaded (Mono), the types that do load are used
                myClasses = ex.Types.Where(type => type != null).ToArray();
            }
            int totalClasses = myClasses.Length;
            
            // Recolher as atualizacoes ainda nao aplicadas
            for (int i = 0; i < totalClasses; i++)
            {
                // Only the simple Name of the immediate base type is compared. A class that
                // derives from DBUpdateBase through an intermediate class is therefore not picked
                // up, while a base type with the same name in another namespace would be.
                if (
                    myClasses[i].GetTypeInfo().BaseType!=null && myClasses[i].GetTypeInfo().BaseType.Name == typeof(DBUpdateBase).Name
                    ) 
                {
                    DBUpdateInformationAttribute attribute =
                        myClasses[i].GetCustomAttribute<DBUpdateInformationAttribute>();
                    // Classes without the attribute are skipped even when they derive from
                    // DBUpdateBase.
                    if (attribute!=null) 
                    {
                        if (attribute.ID > dbUpdateApplied)
                        {
                            DBUpdateInfo dbUpdateInfo = new DBUpdateInfo(attribute.ID, attribute.Description,myClasses[i].GetTypeInfo().FullName);
                            // Entries are collected in reflection order. The Sort that follows
                            // relies on DBUpdateInfo.CompareTo to put them in ascending ID order,
                            // so the updates run in numeric order.
                            dbUpdates.Add(dbUpdateInfo);
                        }
                    }
                }
            }
            
            // ordenar a lista para que fique ordenada pelo seu ID
            dbUpdates.Sort();
            
            // Retornar a lista
            return dbUpdates;
            }
            catch(Exception ex)
            {
                throw new DBUpdatesManagerLoadingPendingDBUpdatesException(ex);
            }
        }
        
        /// <summary>
        /// Applies the updates in list order, so callers pass the sorted list from
        /// LoadDBUpdatesInformation. Each update commits on its own: if one fails, the ones before
        /// it stay applied and the ones after it are not attempted. When migration is true, the
        /// final DBUpdatesDoneMessage is not sent, although the progress messages still are.
        /// </summary>
        public void ApplyDBUpdates(List<DBUpdateInfo> dbUpdates, bool migration)
        {
            int numberOfDBUpdatesApplied = 0;
            // Holds the ID of the update being run so that the wrapping exception can name it. It
            // stays 0 when the failure happens before the first update starts, for example while
            // the assembly loads.
            int currentDBUpdate = 0;
            
            try
            {
                // Carregar a biblioteca com as atualizacoes
                Assembly updatesLib = Assembly.LoadFile(Path.Combine(LocationManager.GetExeLocation(), $"{AssemblyFolderNames.BinFolder}{Path.DirectorySeparatorChar}{AssemblyFileNames.ManagersDLLName}"));
               
                int numberOfDBUpdatesToApply = dbUpdates.Count;
                // Aplicar cada atualizacao
                for (int i = 0; i<numberOfDBUpdatesToApply; i++)
                {
                    // Each update gets a fresh connection and transaction scope. Complete is the
                    // last step, so an exception from Execute, from the applied-record save or
                    // from the progress message leaves the scope uncompleted, and disposing it
                    // does not commit.
                    using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(false))
                    using (TransactionScope transaction = DatabaseManager.GenerateTransactionScope())
                    {
                        connection.Open();
                        // The type is looked up by full name and built through its public
                        // parameterless constructor. If the name is not found, GetType returns
                        // null and the next call throws; that error is reported with this ID.
                        currentDBUpdate = dbUpdates[i].ID;
                        // Criar object do tipo indicado e fazer o cast para DBUpdateBase
                        DBUpdateBase myObj = 
                            (DBUpdateBase) updatesLib.GetType(dbUpdates[i].TypeFullName).GetConstructor(new Type[]{}).Invoke(new object[]{});
                        // Invocar o metodo
                        myObj.Execute(connection);
                        // The count is raised before the save, so the progress message carries the
                        // 1-based position: with three updates, the second one sends (2, 3).
                        numberOfDBUpdatesApplied++;
            
                        //Marcar que já foi aplicada esta atualização
                        DatabaseManager.SaveDBUpdatedApplied(connection, dbUpdates[i].ID, dbUpdates[i].Description);
                        MessageManager.Process(new DBUpdateAppliedMessage(numberOfDBUpdatesApplied, numberOfDBUpdatesToApply));
                        transaction.Complete();
                    }
                }
                
                if (!migration) 
                {
                    MessageManager.Process(new DBUpdatesDoneMessage());
                }
            }
            catch(Exception ex)
            {
                throw new DBUpdatesManagerApplyDBUpdatesException(currentDBUpdate,ex);
            }
        }
        #endregion
        
    }
}

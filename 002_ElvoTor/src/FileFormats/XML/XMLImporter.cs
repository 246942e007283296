using System;
using System.IO;
using System.Xml.Serialization;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.Adapters;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML
{
    /// <summary>
    /// Reads an XML locking system file and saves it through the XML adapters.
    /// </summary>
    public class XMLImporter : IXMLImporter
    {
        #region Properties

        private ILogManager LogManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILogManager>();
            }
        }

        private IProgressViewActions ProgressViewActions
        {
            get
            {
                return ServiceLocator.Current.GetService<IProgressViewActions>();
            }
        }

        /// <summary>
        /// The C-Key inserted to authorize the import.
        /// </summary>
        public CLIQAPIElementIdentity InsertedCKey { get; set; }

        /// <summary>
        /// Port of the programming device that holds the C-Key.
        /// </summary>
        public CLIQAPIPDPort CKeyPDPort { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads the file; null when it is not an XML locking system file.
        /// </summary>
        public XMLImportContext ParseFile(string fileName, XMLImportMode importMode)
        {
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    XMLLockingSystem data = (XMLLockingSystem)new XmlSerializer(typeof(XMLLockingSystem)).Deserialize(stream);
                    return new XMLImportContext(data, importMode);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Creates the system of the file, then its elements.
        /// </summary>
        public bool SaveSystem(XMLImportContext importContext)
        {
            return RunInProgressView(ViewProgressTaskIDs.SaveXML, () => SaveSystemData(importContext));
        }

        /// <summary>
        /// Adds the elements of the file to its system and fills what they miss there.
        /// </summary>
        public bool UpdateSystem(XMLImportContext importContext)
        {
            return RunInProgressView(ViewProgressTaskIDs.UpdateXML, () => UpdateSystemData(importContext));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The save run in the progress view: the system of the file, then its elements; when they
        /// fail or are cancelled, the system created is deleted again.
        /// </summary>
        private void SaveSystemData(XMLImportContext importContext)
        {
            SystemData system = new SystemData();
            system.SystemNumber = importContext.MKS;
            system.Version = importContext.Data.ExportVersion;
            system.Type = SystemType.Electronic;
            system = ServiceLocator.Current.GetService<ISystemsService>().CreateSystem(system);

            try
            {
                XMLAdapterContext adapterContext = new XMLAdapterContext(importContext, system.ID, InsertedCKey.AACompany);
                new XMLKeyCuttingsAdapter(adapterContext).Save();
                new XMLKeyGroupsAdapter(adapterContext).Save();
                new XMLRemotePDsAdapter(adapterContext).Save();
                new XMLSystemCountersAdapter(adapterContext).Save();
                SaveKeyGroupsQty(adapterContext);
            }
            catch
            {
                ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystemFromDatabase(system.ID);
                throw;
            }
        }

        /// <summary>
        /// The update run in the progress view: the elements of the file, then its version on the
        /// system, and the services that cache the system's key lines and key groups load them again.
        /// </summary>
        private void UpdateSystemData(XMLImportContext importContext)
        {
            SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(importContext.MKS);

            XMLAdapterContext adapterContext = new XMLAdapterContext(importContext, system.ID, InsertedCKey.AACompany);
            new XMLKeyCuttingsAdapter(adapterContext).Update();
            new XMLKeyGroupsAdapter(adapterContext).Update();
            new XMLRemotePDsAdapter(adapterContext).Update();
            new XMLSystemCountersAdapter(adapterContext).Update();
            SaveKeyGroupsQty(adapterContext);

            system.Version = importContext.Data.ExportVersion;
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(system.ID, false);
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(system.ID, false);
            ServiceLocator.Current.GetService<IKeyListService>().Reset(system.ID, false);
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(system.ID);
        }

        /// <summary>
        /// Gives each key line of the file the number of key groups the adapters counted in it.
        /// </summary>
        private void SaveKeyGroupsQty(XMLAdapterContext adapterContext)
        {
            foreach (KeyLine keyLine in adapterContext.DataLookups.ImportedKeyLines.Values)
            {
                keyLine.KeyGroupQty = adapterContext.DataLookups.KeyLineKeyGroupsQty[keyLine.ID];
                ServiceLocator.Current.GetService<IKeyLinesTransceiver>().UpdateKeyLine(keyLine);
            }
        }

        /// <summary>
        /// Runs the save in the progress view; false when it failed or was cancelled.
        /// </summary>
        private bool RunInProgressView(string viewID, Action save)
        {
            bool saved = false;

            ProgressViewActions.ShowProgressView(viewID, "", true, "", () =>
            {
                try
                {
                    save();
                    saved = true;
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            });

            return saved;
        }

        #endregion
    }
}

using ElvoTor.Managers.Logs;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services {
    /// <summary>
    /// HandOutInTextTemplates list service
    /// </summary>
    public class HandOutInTextTemplatesService : DataServiceBase<HandOutInTextTemplate, int>, IHandOutInTextTemplatesService {
        #region Constructor

        public HandOutInTextTemplatesService() : base(ListEntityType.HandOutTextTemplate) {
        }

        #endregion

        #region Class members

        /// <summary>
        /// HandOutInTextTemplates transceiver
        /// </summary>
        IHandOutInTextTemplatesTransceiver transceiver = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the handOutInTextTemplates list transceiver
        /// </summary>
        IHandOutInTextTemplatesTransceiver Transceiver {
            get {
                if (transceiver == null) {
                    transceiver = ServiceLocator.Current.GetService<IHandOutInTextTemplatesTransceiver>();
                }
                return transceiver;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the hand out templates.
        /// </summary>
        /// <returns>HandOut templates list</returns>
        public ObservableCollection<HandOutInTextTemplate> GetHandOutTextTemplates() {
            // Templates are loaded once and then filtered in memory by type; the returned
            // collection is new, but its items are shared with the cache.
            InitData();
            ObservableCollection<HandOutInTextTemplate> collection = new ObservableCollection<HandOutInTextTemplate>();
            int count = this.Entities.Count;
            for (int idx = 0; idx < count; idx++) {
                if (Entities[idx].TemplateType == HandOutInTextTemplateType.HandOut) {
                    collection.Add(Entities[idx]);
                }
            }
            return collection;
        }

        /// <summary>
        /// Gets the hand in templates.
        /// </summary>
        /// <returns>Hand In template</returns>
        public ObservableCollection<HandOutInTextTemplate> GetHandInTextTemplates() {
            InitData();
            ObservableCollection<HandOutInTextTemplate> collection = new ObservableCollection<HandOutInTextTemplate>();
            int count = this.Entities.Count;
            for (int idx = 0; idx < count; idx++) {
                if (Entities[idx].TemplateType == HandOutInTextTemplateType.HandIn) {
                    collection.Add(Entities[idx]);
                }
            }
            return collection;
        }

        /// <summary>
        /// Creates the handOutInTextTemplate in the database. The handOutInTextTemplate returned has the
        /// correct ID set.
        /// </summary>
        /// <param name="handOutInTextTemplate">The handOutInTextTemplate to create</param>
        /// <returns>The handOutInTextTemplate created with the correct ID set</returns>
        public HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate) {

            LogManager.LogTechnical("Creating HandOutInTextTemplate");
            InitData();

            // The transceiver returns the stored template with its ID set, and that returned
            // object is the one cached and given back.
            handOutInTextTemplate = Transceiver.CreateHandOutInTextTemplate(handOutInTextTemplate);
            Entities.Add(handOutInTextTemplate);

            return handOutInTextTemplate;
        }

        /// <summary>
        /// Updates the HandOutInTextTemplate
        /// </summary>
        /// <param name="handOutInTextTemplate">The HandOutInTextTemplate to update</param>
        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate) {

            LogManager.LogTechnical("Updating HandOutInTextTemplate");

            InitData();

            // The cached list is not touched here, so it keeps the object the caller edited.
            Transceiver.UpdateHandOutInTextTemplate(handOutInTextTemplate);
        }

        /// <summary>
        /// Gets the HandOutInTextTemplate by its ID
        /// </summary>
        /// <param name="id">The HandOutInTextTemplate ID</param>
        /// <returns>The HandOutInTextTemplate with the given ID, null if the HandOutInTextTemplate list contains no HandOutInTextTemplate with the given ID</returns>
        public HandOutInTextTemplate GetHandOutInTextTemplateByID(int id) {
            this.InitData();
            return this.GetByID(id);
        }

        public void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate) {

            LogManager.LogTechnical("Deleting HandOutInTextTemplate");
            // The list is reloaded before the existence check, so the ID is tested against the
            // database state, not a stale cache.
            DataLoaded = false;

            InitData();

            // An ID that is not stored is ignored without error.
            if (GetByID(handOutInTextTemplate.ID) == null) {
                return;
            }
            //operate the removing
            Transceiver.DeleteHandOutInTextTemplate(handOutInTextTemplate.ID);
            Entities.Remove(handOutInTextTemplate);
            // Forces a reload after the delete. The Remove above works by reference, so the reload
            // is what keeps the list correct when the caller passes a different instance.
            DataLoaded = false;

            InitData();//refresh the current list
        }

        private void InitData() {

            if (DataLoaded) {
                return;
            }

            try {
                LoadingData = true;
                var templates = Transceiver.GetHandOutInTextTemplates();
                int count = templates.Count;
                LogManager.LogTechnical("Loaded HandOutInTextTemplates: " + count.ToString());
                // Clearing before adding keeps a reload from duplicating entries.
                this.ClearEntities();
                for (int idx = 0; idx < count; idx++) {
                    this.AddEntity(templates[idx]);
                }
                DataLoaded = true;
            } finally {
                LoadingData = false;
            }
        }

        #endregion
    }
}

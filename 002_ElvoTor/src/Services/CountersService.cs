using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services {
    /// <summary>
    /// Counters service
    /// </summary>
    public class CountersService : ServiceBase, ICountersService {
        #region Constructor

        public CountersService() {
            DataLoaded = false;
            LoadingData = false;
        }

        #endregion

        #region Class members

        /// <summary>
        /// Counters transceiver
        /// </summary>
        ICountersTransceiver transceiver = null;

        /// <summary>
        /// Data loaded
        /// </summary>
        bool dataLoaded = false;
        /// <summary>
        /// Is loading data
        /// </summary>
        bool loadingData = false;
        /// <summary>
        /// Local Counters
        /// </summary>
        Counters counters = new Counters();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Counters transceiver
        /// </summary>
        ICountersTransceiver Transceiver {
            get {
                if (transceiver == null) {
                    transceiver = ServiceLocator.Current.GetService<ICountersTransceiver>();
                }
                return transceiver;
            }
        }

        /// <summary>
        /// Gets or sets whether the data has been loaded
        /// </summary>
        public bool DataLoaded {
            get { return dataLoaded; }
            set { dataLoaded = value; }
        }

        /// <summary>
        /// Gets or sets whether the data is being loading at the moment.
        /// </summary>
        public bool LoadingData {
            get { return loadingData; }
            set { loadingData = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the next employee number.
        /// </summary>
        /// <returns>The next employee number</returns>
        public int GetNextEmployeeNumber() {
            LogManager.LogTechnical("Getting next employee number");
            InitData();
            // Numbers are handed out from the in-memory counter only; nothing is written back
            // until UpdateCounters runs. If NextEmployeeNumber is 100, this returns 100 and leaves
            // 101 for the next caller.
            counters.NextEmployeeNumber += 1;
            LogManager.LogTechnical("Next employee number is: " + (counters.NextEmployeeNumber - 1).ToString());
            return (counters.NextEmployeeNumber - 1);
        }

        /// <summary>
        /// Gets the next visitor number.
        /// </summary>
        /// <returns>The next visitor number</returns>
        public int GetNextVisitorNumber() {
            LogManager.LogTechnical("Getting next visitor number");
            InitData();
            // Same scheme as employee numbers: a stored 7 returns 7 and leaves 8 in memory. The
            // log text below says employee even though this is the visitor counter.
            counters.NextVisitorNumber += 1;
            LogManager.LogTechnical("Next employee number is: " + (counters.NextVisitorNumber - 1).ToString());
            return (counters.NextVisitorNumber - 1);
        }

        /// <summary>
        /// Updates the local counters
        /// </summary>
        public void UpdateCounters() {

            // Skipping the save when nothing was loaded keeps the default, empty Counters object
            // from overwriting the stored values.
            if (!DataLoaded) {
                return;
            }

            LogManager.LogTechnical("Updating local counters");
            Transceiver.UpdateCounters(counters);
        }

        /// <summary>
        /// Creates the counters in the database
        /// </summary>
        /// <param name="counters">The counters to be created</param>
        public void CreateCounters(Counters counters) {
            LogManager.LogTechnical("Creating counters in database");
            // Only the two numbers are copied, so the caller's object is not kept. DataLoaded
            // stays false, so the next GetNext call reloads from the database.
            this.counters.NextEmployeeNumber = counters.NextEmployeeNumber;
            this.counters.NextVisitorNumber = counters.NextVisitorNumber;
            Transceiver.CreateCounters(this.counters);
            LogManager.LogTechnical("Created counters in database");
        }

        private void InitData() {

            if (DataLoaded) {
                return;
            }

            try {
                LogManager.LogTechnical("Loading the counters from database");
                LoadingData = true;
                // The loaded object replaces the local one, discarding any numbers set earlier by
                // CreateCounters.
                counters = Transceiver.GetCounters();
                LogManager.LogTechnical("Loaded the counters from database");
                // Set only after a successful load; if GetCounters throws, the next call retries.
                // The finally block always clears LoadingData.
                DataLoaded = true;
            } finally {
                LoadingData = false;
            }
        }
        #endregion
    }
}

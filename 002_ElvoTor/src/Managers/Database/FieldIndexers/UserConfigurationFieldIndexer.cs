/*
 * Looks up the ordinals of a user's saved view settings and reads one row into a UserConfiguration
 * made of three nested groups: the main lockchart layout, the CKeys lockchart layout and the list
 * display flags. IsInitialized depends only on IDUser, yet Read never reads IDUser, so that
 * ordinal serves only as the initialization marker. The groups are filled through nested object
 * initializers, which assign into the Lockchart, CKeysLockchart and Lists objects that
 * UserConfiguration already holds instead of replacing them.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class UserConfigurationFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// IDUser is resolved only so that IsInitialized has something to test, and no value is
        /// read from it.
        /// </summary>
        public int IDUser = -1;

        /// <summary>
        /// These are ordinals for the main lockchart layout: the header and flip flags are read as
        /// booleans, the splitter positions as doubles and the zoom as an integer.
        /// </summary>
        public int HeaderExpanded = -1;
        public int SplitterLeft = -1;
        public int SplitterTop = -1;
        public int ZoomValue = -1;
        public int Flipped = -1;

        /// <summary>
        /// These hold the same five layout settings for the CKeys lockchart view, and Read puts
        /// them into the CKeysLockchart group.
        /// </summary>
        public int CKeysLockchartHeaderExpanded = -1;
        public int CKeysLockchartSplitterLeft = -1;
        public int CKeysLockchartSplitterTop = -1;
        public int CKeysLockchartZoomValue = -1;
        public int CKeysLockchartFlipped = -1;

        /// <summary>
        /// The first six list settings are read as booleans, while LockchartShowStates and
        /// LockchartShowStructure are read as integers.
        /// </summary>
        public int KeyListShowAll = -1;
        public int CylinderListShowAll = -1;
        public int LockchartShowAll = -1;
        public int LockchartShowOnlyElectronic = -1;
        public int PersonListShowAll = -1;
        public int RemoteListShowAll = -1;
        public int LockchartShowStates = -1;
        public int LockchartShowStructure = -1;

        public UserConfigurationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDUser != -1;
            }
        }

        /// <summary>
        /// Name lookups happen once per result set, and Read then reuses these ordinals for every
        /// row.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDUser = rows.GetFieldIndex("IDUser");

            this.HeaderExpanded = rows.GetFieldIndex("HeaderExpanded");
            this.SplitterLeft = rows.GetFieldIndex("SplitterLeft");
            this.SplitterTop = rows.GetFieldIndex("SplitterTop");
            this.ZoomValue = rows.GetFieldIndex("ZoomValue");
            this.Flipped = rows.GetFieldIndex("Flipped");

            this.CKeysLockchartHeaderExpanded = rows.GetFieldIndex("HeaderExpanded");
            this.CKeysLockchartSplitterLeft = rows.GetFieldIndex("CKeysLockchartSplitterLeft");
            this.CKeysLockchartSplitterTop = rows.GetFieldIndex("CKeysLockchartSplitterTop");
            this.CKeysLockchartZoomValue = rows.GetFieldIndex("CKeysLockchartZoomValue");
            this.CKeysLockchartFlipped = rows.GetFieldIndex("CKeysLockchartFlipped");

            this.KeyListShowAll = rows.GetFieldIndex("KeyListShowAll");
            this.CylinderListShowAll = rows.GetFieldIndex("CylinderListShowAll");
            this.LockchartShowAll = rows.GetFieldIndex("LockchartShowAll");
            this.LockchartShowOnlyElectronic = rows.GetFieldIndex("LockchartShowOnlyElectronic");
            this.PersonListShowAll = rows.GetFieldIndex("PersonListShowAll");
            this.RemoteListShowAll = rows.GetFieldIndex("RemoteListShowAll");
            this.LockchartShowStates = rows.GetFieldIndex("LockchartShowStates");
            this.LockchartShowStructure = rows.GetFieldIndex("LockchartShowStructure");
        }

        public UserConfiguration Read(IDatabaseRows rows)
        {
            // Each value is read by the ordinal stored earlier, so calling Read before
            // GenerateFieldIndexes passes -1 to every getter.
            return new UserConfiguration()
            {
                Lockchart =
                {
                    HeaderExpanded = rows.GetBoolean(this.HeaderExpanded),
                    SplitterLeft = rows.GetDouble(this.SplitterLeft),
                    SplitterTop = rows.GetDouble(this.SplitterTop),
                    ZoomValue = rows.GetInteger(this.ZoomValue),
                    Flipped = rows.GetBoolean(this.Flipped)
                },
                CKeysLockchart =
                {
                    HeaderExpanded = rows.GetBoolean(this.CKeysLockchartHeaderExpanded),
                    SplitterLeft = rows.GetDouble(this.CKeysLockchartSplitterLeft),
                    SplitterTop = rows.GetDouble(this.CKeysLockchartSplitterTop),
                    ZoomValue = rows.GetInteger(this.CKeysLockchartZoomValue),
                    Flipped = rows.GetBoolean(this.CKeysLockchartFlipped)
                },
                Lists =
                {
                    KeyListShowAll = rows.GetBoolean(this.KeyListShowAll),
                    CylinderListShowAll = rows.GetBoolean(this.CylinderListShowAll),
                    LockchartShowAll = rows.GetBoolean(this.LockchartShowAll),
                    LockchartShowOnlyElectronic = rows.GetBoolean(this.LockchartShowOnlyElectronic),
                    PersonListShowAll = rows.GetBoolean(this.PersonListShowAll),
                    RemoteListShowAll = rows.GetBoolean(this.RemoteListShowAll),
                    LockchartShowStates = rows.GetInteger(this.LockchartShowStates),
                    LockchartShowStructure = rows.GetInteger(this.LockchartShowStructure),
                }
            };
        }
    }
}

/*
 * Maps access change event rows to EventAccessChangeInformation objects. GenerateFieldIndexes
 * caches each column's position by name, and Read uses those positions to build one event per
 * call. Unlike the plain entities, the event is constructed with its element type and element ID.
 * Those two columns are therefore read first and passed in, and the remaining columns are assigned
 * afterwards. GenerateFieldIndexes must run before Read, or every index passed to rows is -1.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a access change event result set so rows can be read by index.
    /// </summary>
    public class EventAccessChangeInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDEvent = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int AccessChangeDateTime = -1;
        public int IDCKey = -1;
        public int ElementChangedType = -1;
        public int IDElementChanged = -1;
        public int ChangedSide = -1;
        public int ChangeType = -1;

        public EventAccessChangeInformationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // True as soon as IDSystem is resolved; the other nine indexes are not checked.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.IDEvent = rows.GetFieldIndex("IDEvent");
            this.ElementType = rows.GetFieldIndex("ElementType");
            this.IDElement = rows.GetFieldIndex("IDElement");
            this.AccessChangeDateTime = rows.GetFieldIndex("AccessChangeDateTime");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.ElementChangedType = rows.GetFieldIndex("ElementChangedType");
            this.IDElementChanged = rows.GetFieldIndex("IDElementChanged");
            this.ChangedSide = rows.GetFieldIndex("ChangedSide");
            this.ChangeType = rows.GetFieldIndex("ChangeType");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public EventAccessChangeInformation Read(IDatabaseRows rows)
        {
            // The ignorer stays alive for the constructor call and all assignments and is disposed
            // when the block exits through the return.
            using (new ValidationsIgnorer())
            {
                // The constructor needs the element type and ID, so they are read before the
                // object exists. The byte is cast to EventElementType without a range check.
                EventAccessChangeInformation result = new EventAccessChangeInformation((EventElementType)rows.GetByte(this.ElementType), rows.GetInteger(this.IDElement));
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.IDEvent = rows.GetInteger(this.IDEvent);
                result.AccessChangeDateTime = rows.GetDateTime(this.AccessChangeDateTime);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                result.ElementChangedType = (EventAccessChangedElementType)rows.GetByte(this.ElementChangedType);
                result.IDElementChanged = rows.GetInteger(this.IDElementChanged);
                // ChangedSide and ChangeType, like ElementChangedType above, keep any byte value,
                // whether or not the enum defines it.
                result.ChangedSide = (LockchartAccessSide)rows.GetByte(this.ChangedSide);
                result.ChangeType = (EventAccessChangeType)rows.GetByte(this.ChangeType);

                return result;
            }
        }
    }
}

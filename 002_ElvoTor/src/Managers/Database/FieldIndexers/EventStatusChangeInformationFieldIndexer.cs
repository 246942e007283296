/*
 * Maps status change event rows to EventStatusChangeInformation objects. GenerateFieldIndexes
 * stores each column's position by name, and Read uses those positions to build one event per
 * call. The element type and ID are handed to the constructor first, and the remaining columns,
 * including the key holder and comment text, are assigned afterwards. GenerateFieldIndexes must
 * run before Read.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Events;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a status change event result set so rows can be read by index.
    /// </summary>
    public class EventStatusChangeInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDEvent = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int StatusChangeDateTime = -1;
        public int IDCKey = -1;
        public int ElementStatus = -1;
        public int IDKeyHolder = -1;
        public int Comments = -1;

        public EventStatusChangeInformationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // IDSystem alone decides this; an indexer with only IDSystem resolved still
                // reports true.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.IDEvent = rows.GetFieldIndex("IDEvent");
            this.ElementType = rows.GetFieldIndex("ElementType");
            this.IDElement = rows.GetFieldIndex("IDElement");
            this.StatusChangeDateTime = rows.GetFieldIndex("StatusChangeDateTime");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.ElementStatus = rows.GetFieldIndex("ElementStatus");
            this.IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            this.Comments = rows.GetFieldIndex("Comments");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public EventStatusChangeInformation Read(IDatabaseRows rows)
        {
            // The ignorer wraps both the constructor and all assignments and is disposed when the
            // block exits through the return.
            using (new ValidationsIgnorer())
            {
                // The constructor takes element type and ID, so they are read before any other
                // column. The type byte is cast without a range check.
                EventStatusChangeInformation result = new EventStatusChangeInformation((EventElementType)rows.GetByte(this.ElementType), rows.GetInteger(this.IDElement));
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.IDEvent = rows.GetInteger(this.IDEvent);
                result.StatusChangeDateTime = rows.GetDateTime(this.StatusChangeDateTime);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                // ElementStatus stays a raw byte, as in the import/creation event.
                result.ElementStatus = rows.GetByte(this.ElementStatus);
                result.IDKeyHolder = rows.GetInteger(this.IDKeyHolder);
                // Comments is read with GetString, the only text column of this event.
                result.Comments = rows.GetString(this.Comments);

                return result;
            }
        }
    }
}

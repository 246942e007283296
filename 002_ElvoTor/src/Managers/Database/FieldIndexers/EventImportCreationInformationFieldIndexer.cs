/*
 * Maps import or creation event rows to EventImportCreationInformation objects.
 * GenerateFieldIndexes caches each column's position by name, and Read builds one event per call
 * from those positions. The element type and ID are passed to the constructor; the other columns
 * are set on the created object, so GenerateFieldIndexes must come first.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Events;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a import or creation event result set so rows can be read by index.
    /// </summary>
    public class EventImportCreationInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDEvent = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int ImportCreationDateTime = -1;
        public int IDCKey = -1;
        public int ElementStatus = -1;

        public EventImportCreationInformationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked, so the other six indexes may still be -1 when this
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
            this.ImportCreationDateTime = rows.GetFieldIndex("ImportCreationDateTime");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.ElementStatus = rows.GetFieldIndex("ElementStatus");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public EventImportCreationInformation Read(IDatabaseRows rows)
        {
            // The ignorer is alive for the construction and every assignment and is disposed on
            // leaving the block, including the return.
            using (new ValidationsIgnorer())
            {
                // Element type and ID go to the constructor, so these two columns are read first.
                // An unknown ElementType byte is still cast and kept.
                EventImportCreationInformation result = new EventImportCreationInformation((EventElementType)rows.GetByte(this.ElementType), rows.GetInteger(this.IDElement));
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.IDEvent = rows.GetInteger(this.IDEvent);
                result.ImportCreationDateTime = rows.GetDateTime(this.ImportCreationDateTime);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                // ElementStatus is stored as the raw byte; no enum cast is applied here.
                result.ElementStatus = rows.GetByte(this.ElementStatus);

                return result;
            }
        }
    }
}

/*
 * Builds ScheduleTemplate objects from database rows, reading each column at a position looked up
 * once by GenerateFieldIndexes. Read decodes the raw schedule bytes with ScheduleDataParser, using
 * the mode read from the same row. All positions start at -1, and IsInitialized checks only
 * IDSystem.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Types.Schedules;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a schedule template result set so rows can be read by index.
    /// </summary>
    public class ScheduleTemplateFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Notes = -1;
        public int ScheduleMode = -1;
        public int ScheduleData = -1;

        public ScheduleTemplateFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, because GenerateFieldIndexes sets all six positions
                // together.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.Name = rows.GetFieldIndex("Name");
            this.Notes = rows.GetFieldIndex("Notes");
            this.ScheduleMode = rows.GetFieldIndex("ScheduleMode");
            this.ScheduleData = rows.GetFieldIndex("ScheduleData");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public ScheduleTemplate Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                ScheduleTemplate result = new ScheduleTemplate();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.Name = rows.GetString(this.Name);
                result.Notes = rows.GetString(this.Notes);
                // The mode has to be set before the next line, because RawToData takes it from
                // result to decide how to decode the bytes. Keeping this order keeps the data
                // consistent with its mode.
                result.ScheduleMode = (KeyScheduleMode)rows.GetByte(this.ScheduleMode);
                result.ScheduleData = ScheduleDataParser.RawToData(result.ScheduleMode, rows.GetBytes(this.ScheduleData));

                return result;
            }
        }
    }
}

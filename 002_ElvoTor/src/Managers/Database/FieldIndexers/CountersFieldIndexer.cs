/*
 * Maps a counters result set row onto a Counters object that holds the next employee and visitor
 * numbers. GenerateFieldIndexes stores the position of each column, found by name, and Read
 * fetches both integers by those positions.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a counters result set so rows can be read by index.
    /// </summary>
    public class CountersFieldIndexer : IDatabaseFieldIndexer
    {
        public int NextEmployeeNumber = -1;
        public int NextVisitorNumber = -1;

        public CountersFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only NextEmployeeNumber is tested, because both positions are set in the same
                // GenerateFieldIndexes call.
                return this.NextEmployeeNumber != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.NextEmployeeNumber = rows.GetFieldIndex("NextEmployeeNumber");
            this.NextVisitorNumber = rows.GetFieldIndex("NextVisitorNumber");
        }

        public Counters Read(IDatabaseRows rows)
        {
            // The object is filled inside the using block, so the ValidationsIgnorer stays alive
            // until the return and is disposed even if a read throws.
            using (new ValidationsIgnorer())
            {
                Counters result = new Counters();
                result.NextEmployeeNumber = rows.GetInteger(this.NextEmployeeNumber);
                result.NextVisitorNumber = rows.GetInteger(this.NextVisitorNumber);

                return result;
            }
        }
    }
}

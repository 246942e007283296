/*
 * Maps rows of a C-Key task result set onto CKeyTask objects. GenerateFieldIndexes first stores
 * the position of each of the three columns, found by name, and Read then fetches the values by
 * those positions.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a C-Key task result set so rows can be read by index.
    /// </summary>
    public class CKeyTaskFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDJob = -1;
        public int TaskMark = -1;

        public CKeyTaskFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.IDJob = rows.GetFieldIndex("IDJob");
            this.TaskMark = rows.GetFieldIndex("TaskMark");
        }

        public CKeyTask Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                // The three integer columns go to the constructor in the order system, job, task
                // mark. This runs inside the using block, so the ValidationsIgnorer is disposed
                // once the object is built, even if a read throws.
                CKeyTask result = new CKeyTask(rows.GetInteger(this.IDSystem), rows.GetInteger(this.IDJob), rows.GetInteger(this.TaskMark));
                result.IDSystem = rows.GetInteger(this.IDSystem);

                return result;
            }
        }
    }
}

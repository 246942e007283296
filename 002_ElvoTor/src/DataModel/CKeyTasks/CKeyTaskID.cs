/*
 * Wraps a job identifier so tasks can be ordered by it, ascending by IDJob.
 */
using ElvoTor.DataModel.Interfaces;
using System;

namespace ElvoTor.DataModel.CKeyTasks
{
    public class CKeyTaskID: IComparable
    {
       
        public CKeyTaskID(int idJob)
        {
            IDJob = idJob;
        }

        #region Properties

        private int _IDJob;
        public int IDJob
        {
            get
            {
                return _IDJob;
            }
            set
            {
                _IDJob = value;
            }
        }

        #endregion

        #region IComparable implementation
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            // A non-null argument that is not a CKeyTaskID throws InvalidCastException here; null
            // was handled above and sorts first.
            CKeyTaskID item = (CKeyTaskID)obj;
            if (this.IDJob == item.IDJob)
                return 0;

            // E.g. 3 against 7 gives -1, and 7 against 3 gives 1.
            if (this.IDJob < item.IDJob)
                return -1; 
            else
                return 1;
        }
        #endregion
    }

}

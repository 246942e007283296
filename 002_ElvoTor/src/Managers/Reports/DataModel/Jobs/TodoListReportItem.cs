/*
 * Holds the display text of one row in a to-do report for a cylinder: its two names, its marking,
 * its alternative marking and its side. The properties start as empty strings and are filled in by
 * the caller after the parameterless constructor. Each setter ignores a value equal to the current
 * one.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Reports.DataModel.Jobs
{
    public class TodoListReportItem
    {
        #region Constructors
        
        public TodoListReportItem()
        {
        }
        
        #endregion

        /// <summary>
        /// Same cylinder columns as the received-jobs row, but without its result, quantity and
        /// not-completed columns.
        /// </summary>
        private string _cylinderName = "";
        public string CylinderName 
        { 
            get 
            {
                return _cylinderName;
            }
            set 
            {
                // A value equal to the current one returns before the write; null is stored as
                // given.
                if (_cylinderName == value)
                {
                    return;
                }

                _cylinderName = value;
            }
        }
        
        private string _cylinderSecondName = "";
        public string CylinderSecondName 
        { 
            get 
            {
                return _cylinderSecondName;
            }
            set 
            {
                if (_cylinderSecondName == value)
                {
                    return;
                }

                _cylinderSecondName = value;
            }
        }

        private string _cylinderMarking = "";
        public string CylinderMarking 
        { 
            get 
            {
                return _cylinderMarking;
            }
            set 
            {
                if (_cylinderMarking == value)
                {
                    return;
                }

                _cylinderMarking = value;
            }
        }
        
        private string _cylinderAltMarking = "";
        public string CylinderAltMarking 
        { 
            get 
            {
                return _cylinderAltMarking;
            }
            set 
            {
                if (_cylinderAltMarking == value)
                {
                    return;
                }

                _cylinderAltMarking = value;
            }
        }

        /// <summary>
        /// The side is plain text chosen by the caller; nothing here checks it against a fixed set
        /// of values.
        /// </summary>
        private string _cylinderSide = "";
        public string CylinderSide 
        { 
            get 
            {
                return _cylinderSide;
            }
            set 
            {
                if (_cylinderSide == value)
                {
                    return;
                }

                _cylinderSide = value;
            }
        }
    }
}

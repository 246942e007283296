/*
 * Holds the display text of one row in a received-jobs result report: a cylinder's two names, its
 * two markings and its side, plus the result, a job quantity and a not-completed value. The
 * parameterless constructor leaves every property as an empty string for the caller to fill in.
 * Each setter writes its field only when the new value differs from the current one.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Reports.DataModel.Jobs
{
    public class ReceiveJobsResultListReportItem
    {
        #region Constructors
        
        public ReceiveJobsResultListReportItem()
        {
        }
        
        #endregion

        /// <summary>
        /// All backing fields start as "", so unset columns print as empty rather than null.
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
                // String equality is by value: assigning "A" when the field already holds "A"
                // returns early, while assigning null stores null.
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
        
        /// <summary>
        /// The result is text supplied by the caller, unlike the controller-task row, whose
        /// constructor sets a fixed success text.
        /// </summary>
        private string _result = "";
        public string Result 
        { 
            get 
            {
                return _result;
            }
            set 
            {
                if (_result == value)
                {
                    return;
                }

                _result = value;
            }
        }

        /// <summary>
        /// The quantity is stored as text, so the caller formats the number before assigning it,
        /// for example "3".
        /// </summary>
        private string _jobQty = "";
        public string JobQty 
        { 
            get 
            {
                return _jobQty;
            }
            set 
            {
                if (_jobQty == value)
                {
                    return;
                }

                _jobQty = value;
            }
        }
        
        /// <summary>
        /// Also stored as text, so whatever count or wording the caller chooses is shown exactly as
        /// given.
        /// </summary>
        private string _notCompleted = "";
        public string NotCompleted 
        { 
            get 
            {
                return _notCompleted;
            }
            set 
            {
                if (_notCompleted == value)
                {
                    return;
                }

                _notCompleted = value;
            }
        }
    }
}

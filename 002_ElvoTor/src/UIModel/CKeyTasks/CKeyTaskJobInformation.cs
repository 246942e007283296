using System.Collections.Generic;
using ElvoTor.DataModel;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// A job and the C-Key tasks it is written as.
    /// </summary>
    public class CKeyTaskJobInformation
    {
        public CKeyTaskJobInformation()
        {
            Tasks = new List<CKeyTaskInformation>();
        }

        public Job Job { get; set; }

        public List<CKeyTaskInformation> Tasks { get; private set; }

        public int NumTasks
        {
            get { return Tasks.Count; }
        }
    }
}

using ElvoTor.Types.CKeyTasks;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// One task of a job, to be written to the C-Key; Data is the CKeyTask class of its type.
    /// </summary>
    public class CKeyTaskInformation
    {
        public CKeyTaskInformation(CKeyTaskType taskType, object data)
        {
            TaskType = taskType;
            Data = data;
        }

        public CKeyTaskType TaskType { get; private set; }

        public object Data { get; private set; }
    }
}

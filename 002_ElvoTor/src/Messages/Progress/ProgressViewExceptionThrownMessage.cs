using System;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
    /// <summary>
    /// Reports an exception thrown by the task of a progress view.
    /// </summary>
    public class ProgressViewExceptionThrownMessage : MessageBase
    {
        public ProgressViewExceptionThrownMessage(string viewID, Exception exception)
        {
            ViewID = viewID;
            Exception = exception;
        }

        public string ViewID { get; private set; }
        public Exception Exception { get; private set; }
    }
}

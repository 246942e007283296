using System;

namespace ElvoTor.UIModel.Events
{
    /// <summary>
    /// One status change of an element, as shown, printed and exported in its event logs.
    /// </summary>
    public class ViewEventStatusChangeItem
    {
        public string ChangedStatus { get; set; }

        public DateTime DateTime { get; set; }

        public string KeyHolderName { get; set; }

        public string CKeyUserName { get; set; }

        public string Comments { get; set; }
    }
}

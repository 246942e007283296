using System;

namespace ElvoTor.UIModel.Events
{
    /// <summary>
    /// One access change of an element, as shown, printed and exported in its event logs.
    /// </summary>
    public class ViewEventAccessChangeItem
    {
        public string Name { get; set; }

        public string Marking { get; set; }

        public string Side { get; set; }

        public string ChangedAccess { get; set; }

        public DateTime DateTime { get; set; }

        public string CKeyUserName { get; set; }

        public string ElementChangedType { get; set; }
    }
}

using System;
using ElvoTor.DataModel.Lists.KeysInPossessionList;

namespace ElvoTor.UIModel.Events
{
    /// <summary>
    /// One hand-out of a person, as shown in the person's event logs. HandInDateTime stays null
    /// while the key is out.
    /// </summary>
    public class ViewEventHandOutItem
    {
        public string Name { get; set; }

        public string Marking { get; set; }

        public KeysInPossessionListItemType Type { get; set; }

        public DateTime HandOutDateTime { get; set; }

        public DateTime? HandInDateTime { get; set; }
    }
}

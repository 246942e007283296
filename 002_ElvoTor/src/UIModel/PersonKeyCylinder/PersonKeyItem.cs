using ElvoTor.DataModel.Lists.KeyList;

namespace ElvoTor.UIModel.PersonKeyCylinder
{
    /// <summary>
    /// One key a person holds, as listed in the person's key report.
    /// </summary>
    public class PersonKeyItem
    {
        public int IDKey { get; set; }

        public KeyListItemType ItemType { get; set; }

        public string KeyName { get; set; }

        public string KeyMarking { get; set; }

        public string KeyAltMarking { get; set; }
    }
}

using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.PersonKeyCylinder
{
    /// <summary>
    /// The keys a person holds and the cylinders they open.
    /// </summary>
    public class PersonKeyCylinderItem
    {
        public PersonKeyCylinderItem()
        {
            Keys = new ObservableCollection<PersonKeyItem>();
            Cylinders = new ObservableCollection<PersonCylinderItem>();
        }

        public ObservableCollection<PersonKeyItem> Keys { get; set; }

        public ObservableCollection<PersonCylinderItem> Cylinders { get; set; }
    }
}

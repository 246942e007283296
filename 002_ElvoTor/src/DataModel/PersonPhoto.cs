/*
 * Holds a person's photo bytes together with an ID and an MKS string.
 */
using System.Xml.Serialization;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// XmlSerializer writes this type with a root element named Data.
    /// </summary>
    [XmlRoot(ElementName = "Data")]
    public class PersonPhoto
    {
        private string _mks = "";
        private int _id;
        private byte[] _photo = new byte[] { };

        public PersonPhoto()
        {

        }

        public string MKS
        {
            get => _mks;
            set
            {
                if (_mks == value) return;
                _mks = value;
            }
        }

        public int ID
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
            }
        }

        public byte[] Photo
        {
            get => _photo;
            set
            {
                // This compares array references, not contents, so a different array holding the
                // same bytes still replaces the stored one.
                if (_photo == value) return;
                _photo = value;
            }
        }

    }
}

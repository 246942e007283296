/*
 * Maps a mechanicalKey XML element for XmlSerializer, with id and updatedInVersion attributes and
 * child elements for name, markings, lost and broken flags, cutting reference and line number.
 * Three ...Specified properties drop secondMarking, lineNumber and updatedInVersion from the
 * output when they are unset; the remaining elements are always written.
 */
using System.Xml.Serialization;
using ElvoTor.FileFormats.XML.Types;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "mechanicalKey")]
    public class XMLMechanicalKey
    {
        public XMLMechanicalKey()
        {
            ID = "";
            Name = "";
            Marking = "";
            KeyCuttingReference = new XMLKeyCuttingReference();
            // -1 stands for no line number, so lineNumber stays out of the XML until it is set to
            // 0 or more.
            LineNumber = -1;
        }

        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("updatedInVersion")]
        public int UpdatedInVersion { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("marking")]
        public string Marking { get; set; }

        [XmlElement("lost")]
        public bool Lost { get; set; }

        [XmlElement("broken")]
        public bool Broken { get; set; }

        [XmlElement("secondMarking")]
        public string SecondMarking { get; set; }

        [XmlElement("cutting")]
        public XMLKeyCuttingReference KeyCuttingReference { get; set; }

        [XmlElement("lineNumber")]
        public int LineNumber { get; set; }

        public bool SecondMarkingSpecified
        {
            get { return !string.IsNullOrEmpty(SecondMarking); }
        }

        public bool LineNumberSpecified
        {
            get { return LineNumber >= 0; }
        }

        public bool UpdatedInVersionSpecified
        {
            get { return UpdatedInVersion > 0; }
        }
    }
}

/*
 * Holds either an always-valid marker or a list of time windows, and writes the alwaysValid
 * element only when the list is empty and the marker's flag is set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLMultiWindowSchedule
    {
        public XMLMultiWindowSchedule()
        {
            TimeWindows = new List<XMLTimeWindow>();
        }

        private XMLAlwaysValid _alwaysValid = new XMLAlwaysValid();
        [XmlElement("alwaysValid")]
        public XMLAlwaysValid AlwaysValid {
            get
            {
                return _alwaysValid;
            }
            set
            {
                // The incoming value is discarded: any assignment, including one made while
                // reading XML, only sets the flag on the existing instance to true.
                _alwaysValid.AlwaysValid = true;
            }
        }

        [XmlElement("timeWindow", typeof(XMLTimeWindow))]
        public List<XMLTimeWindow> TimeWindows { get; set; }

        public bool AlwaysValidSpecified
        {
            get
            {
                // For example, with two windows the alwaysValid element is omitted even when the
                // flag is true.
                if (TimeWindows.Count == 0)
                {
                    return this._alwaysValid.AlwaysValid;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}

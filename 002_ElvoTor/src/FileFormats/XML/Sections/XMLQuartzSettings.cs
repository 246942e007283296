/*
 * Maps quartzSettings for XmlSerializer, with optional DST start and end dates and one schedule.
 * The unserialized IsBasicSchedule flag picks whether basicSchedule or multiWindowSchedule is
 * written. Both schedule objects are created up front, so either one can be filled.
 */
using System;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "quartzSettings")]
    public class XMLQuartzSettings
    {
        public XMLQuartzSettings()
        {
            IsBasicSchedule = true;
            BasicSchedule = new XMLBasicSchedule();
            MultiWindowSchedule = new XMLMultiWindowSchedule();
        }

        [XmlElement("dstStartDate")]
        public DateTime DSTStartDate { get; set; }

        [XmlElement("dstEndDate")]
        public DateTime DSTEndDate { get; set; }

        /// <summary>
        /// Reading XML never sets this flag, so after deserialization it stays true unless code
        /// changes it.
        /// </summary>
        [XmlIgnore]
        public bool IsBasicSchedule { get; set; }

        [XmlElement("basicSchedule")]
        public XMLBasicSchedule BasicSchedule { get; set; }

        [XmlElement("multiWindowSchedule")]
        public XMLMultiWindowSchedule MultiWindowSchedule { get; set; }

        public bool DSTStartDateSpecified
        {
            // default(DateTime) equals MinValue, so an unset date is left out.
            get { return DSTStartDate > DateTime.MinValue; }
        }

        public bool DSTEndDateSpecified
        {
            get { return DSTEndDate > DateTime.MinValue; }
        }

        public bool BasicScheduleSpecified { get { return this.IsBasicSchedule; } }

        public bool MultiWindowScheduleSpecified { get { return !this.IsBasicSchedule; } }
    }
}

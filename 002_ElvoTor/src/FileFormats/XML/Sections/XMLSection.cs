using System.Reflection;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    /// <summary>
    /// Base of the XML elements that are imported one by one.
    /// </summary>
    public abstract class XMLSection
    {
        /// <summary>
        /// Name of the element in the file, as its XmlType gives it.
        /// </summary>
        [XmlIgnore]
        public string SectionTag
        {
            get
            {
                XmlTypeAttribute xmlType = GetType().GetCustomAttribute<XmlTypeAttribute>();
                return xmlType != null ? xmlType.TypeName : GetType().Name;
            }
        }
    }
}

/*
 * A named list of XMLTag items that adds no members.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLTags : List<XMLTag>
    {
    }
}

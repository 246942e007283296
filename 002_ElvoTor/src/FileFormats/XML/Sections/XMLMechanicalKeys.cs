/*
 * A named list of XMLMechanicalKey items that adds no members.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLMechanicalKeys : List<XMLMechanicalKey>
    {
    }
}

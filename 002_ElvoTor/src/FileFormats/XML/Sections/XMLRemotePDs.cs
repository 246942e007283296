/*
 * A named list of XMLRemotePD items that adds no members.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLRemotePDs : List<XMLRemotePD>
    {
    }
}

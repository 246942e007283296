/*
 * Holds every group of one system as a list that XmlSerializer writes as an AESGroups root with
 * one AESGroup element per entry. GetData fetches the groups of idSystem from the transceiver and
 * appends one converted entry for each. SaveData recreates the entries in list order under the
 * idSystem it is given.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("AESGroups")]
    public class MBSectionAESGroups : MBDataPart
    {
        #region Constructors

        public MBSectionAESGroups()
        {
            Groups = new List<MBSectionAESGroup>();
        }

        #endregion Constructors

        #region Public Properties

        [XmlElement("AESGroup")]
        public List<MBSectionAESGroup> Groups { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Entries are appended to the existing list, so a second call on the same instance adds
        /// each group again.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var groupsTransceiver = Utils.DependencyInjection.ServiceLocator.Current.GetService<Transceivers.Interfaces.ICLIQAPITransceiver>();
            var groups = groupsTransceiver.GetGroupsBySystem(idSystem);
            var groupCount = groups.Count;
            for (int groupIndex = 0; groupIndex < groupCount; groupIndex++)
            {
                var group = groups[groupIndex];
                var mbGroup = new MBSectionAESGroup();
                mbGroup.GetData(context, group);
                Groups.Add(mbGroup);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var groupCount = Groups.Count;
            for (int groupIndex = 0; groupIndex < groupCount; groupIndex++)
            {
                Groups[groupIndex].SaveData(context, idSystem);
            }
        }

        #endregion Public Methods
    }
}

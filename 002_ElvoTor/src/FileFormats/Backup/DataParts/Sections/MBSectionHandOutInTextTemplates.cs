/*
 * Represents the hand-out-in-text templates as an XML section whose root element is
 * HandOutInTextTemplates and whose entries are Template elements. GetData reads the templates from
 * HandOutInTextTemplatesTransceiver, wraps each one in an MBSectionHandOutInTextTemplate and
 * appends it to Templates. SaveData and SaveDemoData walk Templates in list order and pass the
 * same context to each entry. The list is the only state: GetData fills it, and the save methods
 * only read it.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Utils;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("HandOutInTextTemplates")]
    public class MBSectionHandOutInTextTemplates : MBDataPart
    {
        #region Fields

        /// <summary>The <see cref="Templates"/>.</summary>
        private List<MBSectionHandOutInTextTemplate> handOutInTextTemplates;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBSectionHandOutInTextTemplates"/> class.
        /// </summary>
        public MBSectionHandOutInTextTemplates()
        {
            // Starts empty so GetData can append at once; if the transceiver returns no templates,
            // Templates stays empty and both save loops do nothing.
            Templates = new List<MBSectionHandOutInTextTemplate>();
        }
        #endregion Constructors

        #region Properties

        #region HandOutInTextTemplates

        /// <summary>
        /// With no wrapping element, each list item is written as its own Template element directly
        /// under the root.
        /// </summary>
        [XmlElement("Template")]
        public List<MBSectionHandOutInTextTemplate> Templates
        {
            get { return handOutInTextTemplates; }
            set { handOutInTextTemplates = value; }
        }
        #endregion HandOutInTextTemplates
        #endregion Properties

        #region Methods

        #region GetData()

        /// <summary>
        /// Gets the handOutInTextTemplates.
        /// </summary>
        /// <param name="context">The data-context.</param>
        public void GetData(MBContext context)
        {
            // GetData adds to Templates without clearing it, so calling it twice on one instance
            // lists every template twice.
            var handOutInTextTemplates = HandOutInTextTemplatesTransceiver.GetHandOutInTextTemplates();
            int handOutInTextTemplateCount = handOutInTextTemplates.Count;
            for (int iHandOutInTextTemplate = 0; iHandOutInTextTemplate < handOutInTextTemplateCount;
                iHandOutInTextTemplate++)
            {
                var handOutInTextTemplate = handOutInTextTemplates[iHandOutInTextTemplate];
                var mbHandOutInTextTemplate = new MBSectionHandOutInTextTemplate();
                // Each wrapper is filled from one source template with the shared context before
                // it is added.
                mbHandOutInTextTemplate.GetData(context, handOutInTextTemplate);
                Templates.Add(mbHandOutInTextTemplate);
            }
        }
        #endregion GetData()

        #region SaveData()

        /// <summary>
        /// Saves the data of the handOutInTextTemplates.
        /// </summary>
        /// <param name="context">The data-context.</param>
        public void SaveData(MBContext context)
        {
            // Save the handOutInTextTemplates
            int handOutInTextTemplateCount = Templates.Count;
            for (int iHandOutInTextTemplate = 0; iHandOutInTextTemplate < handOutInTextTemplateCount;
                iHandOutInTextTemplate++)
            {
                Templates[iHandOutInTextTemplate].SaveData(context);
            }
        }
        #endregion SaveData()

        #region SaveDemoData()

        /// <summary>
        /// Saves the demo data of the handOutInTextTemplates.
        /// </summary>
        /// <param name="context">The data-context.</param>
        public void SaveDemoData(MBContext context)
        {
            // Save the handOutInTextTemplates
            int handOutInTextTemplateCount = Templates.Count;
            // Same walk as SaveData, but each entry takes its demo-data save path.
            for (int iHandOutInTextTemplate = 0; iHandOutInTextTemplate < handOutInTextTemplateCount;
                iHandOutInTextTemplate++)
            {
                Templates[iHandOutInTextTemplate].SaveDemoData(context);
            }
        }
        #endregion SaveDemoData()
        #endregion Methods
    }
}

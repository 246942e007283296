/*
 * Holds one hand-out/in text template for a backup section. GetData copies its ID, name, type and
 * text from a data-model template. SaveData and SaveDemoData rebuild a template from those values
 * and pass it to a create call.
 */
using System;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionHandOutInTextTemplate : MBDataPart
	{
		public MBSectionHandOutInTextTemplate()
		{
			ID = 0;
			Name = String.Empty;
			Type = 0;
			TemplateText = String.Empty;
		}

		public int ID {get; set;}
		public string Name {get; set;}
		/// <summary>
		/// The template type enum is kept as a byte, so a type survives the round trip only if its
		/// numeric value fits 0 to 255.
		/// </summary>
		public byte Type {get; set;}
		public string TemplateText {get; set;}

		public void GetData(MBContext context, ElvoTor.DataModel.HandOutInTextTemplate template)
		{
			ID = template.ID;

			Name = template.Name;
			// Narrowing cast; for example, an enum value of 3 is stored as byte 3, and the save
			// methods cast it back.
			Type = (byte)template.TemplateType;
			TemplateText = template.TemplateText;
		}

		public void SaveData(MBContext context)
		{
			var template = new ElvoTor.DataModel.HandOutInTextTemplate();

			template.ID = ID;

			template.Name = Name;
			template.TemplateType = (ElvoTor.Types.Configuration.HandOutInTextTemplateType)Type;
			template.TemplateText = TemplateText;
			// The restored ID is kept and passed to the transceiver's Extended create call.
			HandOutInTextTemplatesTransceiver.CreateHandOutInTextTemplateExtended(template);
		}

		public void SaveDemoData(MBContext context)
		{
			// This demo path writes through the service and marks it as loaded first.
			HandOutInTextTemplatesService.DataLoaded = true;
			var template = new ElvoTor.DataModel.HandOutInTextTemplate();

			template.ID = ID;

			template.Name = Name;
			template.TemplateType = (ElvoTor.Types.Configuration.HandOutInTextTemplateType)Type;
			template.TemplateText = TemplateText;
			HandOutInTextTemplatesService.CreateHandOutInTextTemplate(template);
		}
	}
}

/*
 * Looks up the four template column ordinals and builds a HandOutInTextTemplate from the current
 * row. Because no IDSystem column is resolved, IsInitialized tests ID, and unlike the hand-out
 * indexers the object is built without a ValidationsIgnorer scope.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Configuration;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class HandOutInTextTemplateFieldIndexer : IDatabaseFieldIndexer
    {
        public int ID = -1;
        public int Name = -1;
        public int TemplateText = -1;
        public int TemplateType = -1;

        public HandOutInTextTemplateFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.ID != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.ID = rows.GetFieldIndex("ID");
            this.Name = rows.GetFieldIndex("Name");
            this.TemplateText = rows.GetFieldIndex("TemplateText");
            this.TemplateType = rows.GetFieldIndex("TemplateType");
        }

        /// <summary>
        /// TemplateType is a byte cast directly to HandOutInTextTemplateType, so a byte with no
        /// named member passes through as an unnamed enum value.
        /// </summary>
        public HandOutInTextTemplate Read(IDatabaseRows rows)
        {
            return new HandOutInTextTemplate()
            {
                ID = rows.GetInteger(this.ID),
                Name = rows.GetString(this.Name),
                TemplateText = rows.GetString(this.TemplateText),
                TemplateType = (HandOutInTextTemplateType)rows.GetByte(this.TemplateType),
            };
        }
    }
}

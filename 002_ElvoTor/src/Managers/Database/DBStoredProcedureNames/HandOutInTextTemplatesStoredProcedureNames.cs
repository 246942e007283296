/*
 * Gives the names of the stored procedures for hand out and hand in text templates. Templates are
 * read all together and can be deleted singly or all at once. Each name is the base's Schema value
 * followed directly by the procedure name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [handOutInTextTemplates]
    /// </summary>
    public class HandOutInTextTemplatesStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandOutInTextTemplatesStoredProcedureNames(string schema) : base(schema) { }

        public string GetHandOutInTextTemplates => Schema + "GetHandOutInTextTemplates";
        public string CreateHandOutInTextTemplate => Schema + "CreateHandOutInTextTemplate";
        /// <summary>
        /// A second create name next to CreateHandOutInTextTemplate; the two are separate
        /// procedures.
        /// </summary>
        public string CreateHandOutInTextTemplateExtended => Schema + "CreateHandOutInTextTemplateExtended";
        public string UpdateHandOutInTextTemplate => Schema + "UpdateHandOutInTextTemplate";
        public string DeleteHandOutInTextTemplate => Schema + "DeleteHandOutInTextTemplate";
        public string DeleteHandOutInTextTemplates => Schema + "DeleteHandOutInTextTemplates";
    }
}

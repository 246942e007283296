/*
 * Gives the qualified names of the schedule template procedures. Each property joins the inherited
 * Schema prefix and the name on every read, so "[scheduleTemplates]." plus
 * "DeleteScheduleTemplate" yields "[scheduleTemplates].DeleteScheduleTemplate".
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [scheduleTemplates]
    /// </summary>
    public class ScheduleTemplatesStoredProcedureNames : StoredProcedureNamesBase
    {
        public ScheduleTemplatesStoredProcedureNames(string schema) : base(schema) { }

        public string GetScheduleTemplatesBySystem => Schema + "GetScheduleTemplatesBySystem";
        public string CreateScheduleTemplate => Schema + "CreateScheduleTemplate";
        public string UpdateScheduleTemplate => Schema + "UpdateScheduleTemplate";
        public string DeleteScheduleTemplate => Schema + "DeleteScheduleTemplate";
        public string DeleteScheduleTemplatesBySystem => Schema + "DeleteScheduleTemplatesBySystem";
    }
}

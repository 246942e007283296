/*
 * Gives the names of the event stored procedures for three kinds of event: access change, import
 * creation and status change. Each name is rebuilt on every read by appending the procedure name
 * directly to the base class's Schema value, so any separator must already be part of Schema.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [events]
    /// </summary>
    public class EventsStoredProcedureNames : StoredProcedureNamesBase
    {
        public EventsStoredProcedureNames(string schema) : base(schema) { }

        /// <summary>
        /// Access change and status change events can each be read and deleted either per element
        /// or per system. Import creation events are read only per system and deleted singly or per
        /// system.
        /// </summary>
        public string GetAccessChangeEventsByElement => Schema + "GetAccessChangeEventsByElement";
        public string GetAccessChangeEventsBySystem => Schema + "GetAccessChangeEventsBySystem";
        public string GetImportCreationEventsBySystem => Schema + "GetImportCreationEventsBySystem";
        public string GetStatusChangeEventsByElement => Schema + "GetStatusChangeEventsByElement";
        public string GetStatusChangeEventsBySystem => Schema + "GetStatusChangeEventsBySystem";
        public string CreateAccessChangeEvent => Schema + "CreateAccessChangeEvent";
        public string CreateImportCreationEvent => Schema + "CreateImportCreationEvent";
        public string CreateStatusChangeEvent => Schema + "CreateStatusChangeEvent";
        public string DeleteAccessChangeEventsByElement => Schema + "DeleteAccessChangeEventsByElement";
        public string DeleteAccessChangeEventsBySystem => Schema + "DeleteAccessChangeEventsBySystem";
        /// <summary>
        /// The only name here keyed by key lines; it covers changes in cylinders rather than one of
        /// the three event kinds.
        /// </summary>
        public string DeleteChangesInCylindersByKeyLines => Schema + "DeleteChangesInCylindersByKeyLines";
        public string DeleteImportCreationEvent => Schema + "DeleteImportCreationEvent";
        public string DeleteImportCreationEventsBySystem => Schema + "DeleteImportCreationEventsBySystem";
        public string DeleteStatusChangeEventsByElement => Schema + "DeleteStatusChangeEventsByElement";
        public string DeleteStatusChangeEventsBySystem => Schema + "DeleteStatusChangeEventsBySystem";
    }
}

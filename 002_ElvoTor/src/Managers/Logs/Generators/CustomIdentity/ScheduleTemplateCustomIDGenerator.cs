/*
 * Builds a log identity for a schedule template from its system's number, its Name and its ID.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class ScheduleTemplateCustomIDGenerator
    {
        public ScheduleTemplateCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(ScheduleTemplate scheduleTemplate)
        {
            SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(scheduleTemplate.IDSystem);

            // Unlike the hand-out generators, this keeps line breaks, so each field after the
            // first starts a new line. For example: "Installation: 12, ", then a newline and
            // "Name: Day, ", then a newline and "ID: 5".
            return "Installation: " + system.SystemNumber + ", " +
                Environment.NewLine + "Name: " + scheduleTemplate.Name + ", " +
                Environment.NewLine + "ID: " + scheduleTemplate.ID.ToString();
        }
    }
}

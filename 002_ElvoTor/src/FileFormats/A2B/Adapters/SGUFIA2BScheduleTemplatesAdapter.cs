/*
 * Builds schedule templates from the imported SGUFI extended schedules. Save numbers the templates
 * itself, starting at 1, and names each one with a localised label plus the imported PID. It fixes
 * the mode to Standard and fills each day's enabled flag and time range through
 * GetStandardScheduleDataFrom. Convertminutes turns minutes-after-midnight counts into DateTime
 * values. Each template is inserted through the schedule templates transceiver, with progress and
 * cancellation on the SaveA2B task.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Schedules;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using System;
using ElvoTor.DataModel.SubModel.Schedules;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Creates one ScheduleTemplate per imported extended schedule, in list order.
    /// </summary>
    public class SGUFIA2BScheduleTemplatesAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BScheduleTemplatesAdapter(SGUFIAdapterContext context) : base(context)
        {
        }
        // Save schedule templates imported to the database
        public void Save()
        {
            // Information to import
            int numberOfScheduleTemplates = AdapterContext.ImportedData.ExtendedSchedules.Count;

            // The progress bar runs from 0 to the schedule count and advances by one per template.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numberOfScheduleTemplates, 0);
            // IDs restart at 1 on every Save call and do not depend on the imported PID. With
            // three schedules, the templates get IDs 1, 2 and 3.
            int currentID = 1;
            for (int i = 0; i < numberOfScheduleTemplates; i++)
            {
                // The task may be cancelled
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                // We update the progress
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numberOfScheduleTemplates, (i + 1));

                // We retrieve the information of the current schedule template
                var currentScheduleTemplate = AdapterContext.ImportedData.ExtendedSchedules[i];

                // We create the schedule template
                ScheduleTemplate newScheduleTemplate = new ScheduleTemplate();
                // Every template is attached to the system being imported into.
                newScheduleTemplate.IDSystem = AdapterContext.IDSystem;

                // Identifier
                newScheduleTemplate.ID = currentID;
                currentID++;

                // Name
                newScheduleTemplate.Name = LanguageManager["SGUFIAdapter_ScheduleTemplate_Name"]+ " " + currentScheduleTemplate.PID;

                // Programming Mode
                newScheduleTemplate.ScheduleMode = KeyScheduleMode.Standard;

                // Schedule Data
                if (newScheduleTemplate.ScheduleMode == KeyScheduleMode.Standard)
                {
                    // The mode was just set to Standard, so this branch is always taken. The
                    // method edits the template's existing schedule object and returns it, so the
                    // same instance is assigned back.
                    newScheduleTemplate.ScheduleData = GetStandardScheduleDataFrom(currentScheduleTemplate,ref newScheduleTemplate);
                }

                // We insert it
                ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>().CreateScheduleTemplate(newScheduleTemplate);

                // We log the import operation
                AdapterContext.ImportedScheduleTemplates++;
            }
        }
        /// <summary>
        /// Reads the schedule already held by the template rather than creating a new one. The
        /// template must carry a KeyStandardSchedule; otherwise the cast throws, or a null value
        /// fails at the first day access.
        /// </summary>
        private object GetStandardScheduleDataFrom(SGUFISectionExtSchedules_1_0 sectionScheduleTemplate, ref ScheduleTemplate scheduleTemplate)
        {
            KeyStandardSchedule newKeyStandardSchedule = (KeyStandardSchedule)scheduleTemplate.ScheduleData;
            // Each day's enabled flag is copied as is. The times are only set when the day is
            // enabled, so a disabled day keeps whatever times the schedule object already had.
            newKeyStandardSchedule.Sunday.Enabled = sectionScheduleTemplate.TimeInfoScheduleSunWork;
            if (newKeyStandardSchedule.Sunday.Enabled)
            {
                // Start and end are minute counts converted by Convertminutes, which keeps only
                // the time of day on DateTime.MinValue.
                newKeyStandardSchedule.Sunday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleSunStart);
                newKeyStandardSchedule.Sunday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleSunEnd);
            }
            ///Monday

            newKeyStandardSchedule.Monday.Enabled = sectionScheduleTemplate.TimeInfoScheduleMonWork;
            if (newKeyStandardSchedule.Monday.Enabled)
            {
                newKeyStandardSchedule.Monday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleMonStart);
                newKeyStandardSchedule.Monday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleMonEnd);
            }
            ///Tuesday

            newKeyStandardSchedule.Tuesday.Enabled = sectionScheduleTemplate.TimeInfoScheduleTueWork;
            if (newKeyStandardSchedule.Tuesday.Enabled)
            {
                newKeyStandardSchedule.Tuesday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleTueStart);
                newKeyStandardSchedule.Tuesday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleTueEnd);
            }

            ///Wednesday
            newKeyStandardSchedule.Wednesday.Enabled = sectionScheduleTemplate.TimeInfoScheduleWedWork;
            if (newKeyStandardSchedule.Wednesday.Enabled)
            {
                newKeyStandardSchedule.Wednesday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleWedStart);
                newKeyStandardSchedule.Wednesday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleWedEnd);
            }

            ///Thursday
            newKeyStandardSchedule.Thursday.Enabled = sectionScheduleTemplate.TimeInfoScheduleThuWork;
            if (newKeyStandardSchedule.Thursday.Enabled)
            {
                newKeyStandardSchedule.Thursday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleThuStart);
                newKeyStandardSchedule.Thursday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleThuEnd);
            }
            ///Friday
            newKeyStandardSchedule.Friday.Enabled = sectionScheduleTemplate.TimeInfoScheduleFriWork;
            if (newKeyStandardSchedule.Friday.Enabled)
            {
                newKeyStandardSchedule.Friday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleFriStart);
                newKeyStandardSchedule.Friday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleFriEnd);
            }
            ///Saturday
            newKeyStandardSchedule.Saturday.Enabled = sectionScheduleTemplate.TimeInfoScheduleSatWork;
            if (newKeyStandardSchedule.Saturday.Enabled)
            {
                newKeyStandardSchedule.Saturday.FromTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleSatStart);
                newKeyStandardSchedule.Saturday.ToTime = Convertminutes(sectionScheduleTemplate.TimeInfoScheduleSatEnd);
            }
            // This returns the same object that was read from scheduleTemplate.ScheduleData, now
            // updated for all seven days.
            return newKeyStandardSchedule;
        }

        /// <summary>
        /// Splits a minutes-after-midnight count into hours and minutes and adds them to
        /// DateTime.MinValue, so only the time of day is meaningful. For example, 510 gives 8 hours
        /// and 30 minutes, which is 08:30 on the first day.
        /// </summary>
        private DateTime? Convertminutes(short totalminutes)
        {
            var hours = (byte)(totalminutes / 60);
            // The remainder after whole hours gives the minutes. For 510 that is 510 - 480 = 30.
            var minuteschain = (totalminutes - (hours * 60));
            var minutes =  (byte)minuteschain;
            DateTime def = DateTime.MinValue;
            // The result is never null, even though the return type allows it. A count of 1440 or
            // more passes midnight onto the next day; for example, 1500 gives 01:00 on the second
            // day.
            return def.AddHours(hours).AddMinutes(minutes);
        }
    }
}

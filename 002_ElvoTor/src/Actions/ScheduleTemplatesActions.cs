/*
 * Handles schedule template user actions: opening the card for an existing or new template,
 * opening the selection list, and deleting, creating and updating templates through the schedule
 * templates service. Each change follows the same order. It first calls the service, then
 * broadcasts a deleted, created or changed message so other listeners can react, then shows a
 * notice where one applies, and finally writes a business log entry keyed by a custom identity
 * generated from the template. A failure in any of these steps is caught, logged as a technical
 * entry and as an exception, and reported in an information dialog instead of being passed to the
 * caller.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.ScheduleTemplates;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Messages.ScheduleTemplates;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.ScheduleTemplates;
using System;

namespace ElvoTor.Actions
{
    public class ScheduleTemplatesActions : ActionsBase, IScheduleTemplatesActions
    {
        private IScheduleTemplatesService _scheduleTemplatesService;
        /// <summary>
        /// The service is resolved from the locator on first access and cached. If the locator
        /// returns null, it is looked up again on the next access.
        /// </summary>
        private IScheduleTemplatesService scheduleTemplatesService
        {
            get
            {
                if(_scheduleTemplatesService == null)
                {
                    _scheduleTemplatesService = ServiceLocator.Current.GetService<IScheduleTemplatesService>();
                }

                return _scheduleTemplatesService;
            }
        }


        public ScheduleTemplatesActions()
        {
                     
        }


        public void ShowScheduleTemplateCard(ScheduleTemplate scheduleTemplate)
        {

            LogManager.LogTechnical("Open ScheduleTemplate card");

            // The template is handed to the card through a parameter added before the view opens.
            // ShowNewScheduleTemplateCard adds no parameter.
            ParameterManager.AddParameter(new ShowCardParameter(scheduleTemplate));

            ViewManager.ShowViewDialog<ViewScheduleTemplateCard>("ViewScheduleTemplateCard");
        }

        public void ShowNewScheduleTemplateCard()
        {
            
            LogManager.LogTechnical("Open New ScheduleTemplatecard");

            ViewManager.ShowViewDialog<ViewScheduleTemplateCard>("ViewScheduleTemplateCard");
        }


        public void ShowScheduleTemplateSelectionList()
        {           
            LogManager.LogTechnical("Open ScheduleTemplate selection");

            ViewManager.ShowViewDialog<ViewSelectScheduleTemplateList>("SelectRightProfileList");
        }

        /// <summary>
        /// Any answer other than Yes returns with nothing changed. If the service throws, no
        /// deleted message is sent and no business entry is logged.
        /// </summary>
        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            try
            {
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["ScheduleTemplates_WillBeDeleted_Question"]) != Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                    return;

                LogManager.LogTechnical("Delete ScheduleTemplate on memory " + scheduleTemplate.ID.ToString() + ".");

                scheduleTemplatesService.DeleteScheduleTemplate(scheduleTemplate);

                MessageManager.Send(new ScheduleTemplateDeletedMessage(scheduleTemplate));

                MessageDialogManager.ShowInformation(LanguageManager["ScheduleTemplates_ElementDeleted_Information"]);

                LogManager.LogTechnical("Show information, ScheduleTemplate deleted OK");

                LogManager.LogBusiness(new LogBusinessScheduleTemplateMessage(LogManager.GetCurrentUserInformation(),new LogBusinessCustomEntityIDInformation(new ScheduleTemplateCustomIDGenerator().GenerateCustomIdentity(scheduleTemplate)), "ScheduleTemplate deleted", LogBusinessAction.Delete));
            }
            catch (Exception e)
            {
                LogManager.LogTechnical("Error delete ScheduleTemplate");
                LogManager.LogException(e);

                MessageDialogManager.ShowInformation(LanguageManager["ScheduleTemplates_ElementDeleteError_Information"]);
            }
        }



        public void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            try
            {
                LogManager.LogTechnical("Create ScheduleTemplate ");

                var systemCounterService = ServiceLocator.Current.GetService<ISystemCountersService>();               
                // The ID comes from the current system's counter, and the counters are updated
                // before the template is created. A later failure therefore leaves the counter
                // already advanced.
                scheduleTemplate.ID = systemCounterService.GetNextIDScheduleTemplate(ProgramContext.Current.System.CurrentSystem.ID);
                systemCounterService.UpdateSystemCounters();

                // Ties the template to the current system before it is stored.
                scheduleTemplate.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;

                scheduleTemplatesService.CreateScheduleTemplate(scheduleTemplate);
                MessageManager.Send(new ScheduleTemplateCreatedMessage(scheduleTemplate));
                MessageDialogManager.ShowInformation(LanguageManager["ScheduleTemplates_ElementCreated_Information"]);

                LogManager.LogTechnical("Show information, schedule template created");

                LogManager.LogBusiness(new LogBusinessScheduleTemplateMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new ScheduleTemplateCustomIDGenerator().GenerateCustomIdentity(scheduleTemplate)), "ScheduleTemplate created", LogBusinessAction.Create));
            }
            catch (Exception e)
            {
                LogManager.LogTechnical("Error create scheduleTemplate");
                LogManager.LogException(e);

                MessageDialogManager.ShowInformation(LanguageManager["ScheduleTemplates_ElementCreateError_Information"]);
            }
        }

        /// <summary>
        /// Unlike create and delete, a successful update shows no dialog; only errors reach the
        /// user.
        /// </summary>
        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            try
            {
                LogManager.LogTechnical("Create schedule template");
                scheduleTemplatesService.UpdateScheduleTemplate(scheduleTemplate);
                MessageManager.Send(new ScheduleTemplateChangedMessage(scheduleTemplate));

                LogManager.LogTechnical("Show information, schedule template modified");

                LogManager.LogBusiness(new LogBusinessScheduleTemplateMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new ScheduleTemplateCustomIDGenerator().GenerateCustomIdentity(scheduleTemplate)), "ScheduleTemplate modified", LogBusinessAction.Update));
            }
            catch (Exception e)
            {
                LogManager.LogTechnical("Error delete ScheduleTemplate");
                LogManager.LogException(e);

                MessageDialogManager.ShowInformation(LanguageManager["ScheduleTemplates_ElementModifyError_Information"]);
            }
        }
    }
}

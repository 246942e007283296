/*
 * Handles the user-facing steps for hand-out and hand-in text templates: opening the shared card
 * dialog for an existing or new template, and deleting, creating or updating a template through a
 * lazily resolved service. Each write goes to the service first. It then sends one message, chosen
 * by the template's TemplateType (hand-out or hand-in), so parts listening on MessageManager can
 * react. A template of any other type is still written, but no message is sent. Deletion happens
 * only after the user confirms with Yes.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.HandOutInTextTemplates;

namespace ElvoTor.Actions
{
    public class HandOutInTextTemplatesActions : ActionsBase, IHandOutInTextTemplatesActions
    {
        public HandOutInTextTemplatesActions() { }

        /// <summary>
        /// Cache for the service; stays null until the property below is first read.
        /// </summary>
        private IHandOutInTextTemplatesService _handOutInTextTemplatesService;
        /// <summary>
        /// Gets the service from ServiceLocator on first use and reuses it afterwards; if the
        /// locator returns null, the lookup repeats on every read.
        /// </summary>
        private IHandOutInTextTemplatesService HandOutInTextTemplatesService
        {
            get
            {
                if (_handOutInTextTemplatesService == null)
                    _handOutInTextTemplatesService = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>();
                return _handOutInTextTemplatesService;
            }
        }

        public void ShowHandOutTextTemplateCard(HandOutInTextTemplate handOutTextTemplate)
        {
            LogManager.LogTechnical("ShowHandOutTextTemplateCard started");

            // The card parameter is added before the dialog is requested. Both show methods pass
            // the same view type and name, so the hand-out and hand-in cases differ only in the
            // template given.
            ParameterManager.AddParameter(new ShowCardParameter(handOutTextTemplate));

            ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>("ViewHandOutInTextTemplateCard");
        }

        public void ShowHandInTextTemplateCard(HandOutInTextTemplate handInTextTemplate)
        {
            LogManager.LogTechnical("ShowHandInTextTemplateCard started");

            ParameterManager.AddParameter(new ShowCardParameter(handInTextTemplate));

            ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>("ViewHandOutInTextTemplateCard");
        }

        public void ShowNewHandOutTextTemplateCard()
        {
            LogManager.LogTechnical("ShowNewHandOutTextTemplateCard started");

            HandOutInTextTemplate newOption = new HandOutInTextTemplate();
            // The type set here is what the create, update and delete methods read to pick which
            // message to send for this template.
            newOption.TemplateType = HandOutInTextTemplateType.HandOut;

            ParameterManager.AddParameter(new ShowNewHandOutTextTemplateCardParameter(newOption));

            ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>("ViewHandOutInTextTemplateCard");
        }

        public void ShowNewHandInTextTemplateCard()
        {
            LogManager.LogTechnical("ShowNewHandInTextTemplateCard started");

            HandOutInTextTemplate newOption = new HandOutInTextTemplate();
            newOption.TemplateType = HandOutInTextTemplateType.HandIn;

            // Uses the same parameter class as the hand-out case; only the TemplateType set above
            // tells the two apart.
            ParameterManager.AddParameter(new ShowNewHandOutTextTemplateCardParameter(newOption));

            ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>("ViewHandOutInTextTemplateCard");
        }

        public void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            LogManager.LogTechnical("DeleteHandOutInTextTemplate is started.");

            // Show question to ask if the templates should really be deleted.
            if (
                MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[
                                                             "QUEST_REALLY_DELETE_HAND_OUT_IN_TEXT_TEMPLATE_CAPTION"]) ==
                MessageDialogButtonType.Yes
            )
            {
                LogManager.LogTechnical("Delete handOut in text template - ID: " + handOutInTextTemplate.ID.ToString() + ".");
                // Messages go out only after the service call returns, so if it throws, listeners
                // are never told of the deletion.
                HandOutInTextTemplatesService.DeleteHandOutInTextTemplate(handOutInTextTemplate);

                if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandOut)
                {
                    MessageManager.Send(new HandOutTextTemplateDeletedMessage(handOutInTextTemplate));
                }

                if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandIn)
                {
                    MessageManager.Send(new HandInTextTemplateDeletedMessage(handOutInTextTemplate));
                }

                LogManager.LogTechnical("DeleteHandOutInTextTemplate has finished.");
            }
        }

        public void CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            LogManager.LogTechnical("CreateHandOutInTextTemplate is started.");

            // The messages below are built from the template passed in, not from the instance the
            // service returns.
            HandOutInTextTemplate handOutInTextTemplateCreated =
                HandOutInTextTemplatesService.CreateHandOutInTextTemplate(handOutInTextTemplate);

            // The two checks are separate ifs, but TemplateType holds a single value, so at most
            // one message is sent per call.
            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandOut)
            {
                MessageManager.Send(new HandOutTextTemplateCreatedMessage(handOutInTextTemplate));
            }

            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandIn)
            {
                MessageManager.Send(new HandInTextTemplateCreatedMessage(handOutInTextTemplate));
            }

            LogManager.LogTechnical("CreateHandOutInTextTemplate has finished.");
        }

        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            LogManager.LogTechnical("UpdateHandOutInTextTemplate is started.");

            // As with create and delete, the change message is sent only after the service call
            // has returned.
            HandOutInTextTemplatesService.UpdateHandOutInTextTemplate(handOutInTextTemplate);

            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandOut)
            {
                MessageManager.Send(new HandOutTextTemplateChangedMessage(handOutInTextTemplate));
            }

            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandIn)
            {
                MessageManager.Send(new HandInTextTemplateChangedMessage(handOutInTextTemplate));
            }

            LogManager.LogTechnical("UpdateHandOutInTextTemplate has finished.");
        }
    }
}

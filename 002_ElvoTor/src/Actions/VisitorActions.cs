/*
 * Runs the visitor workflows: opening the visitor dialogs, and creating, deleting, activating and
 * deactivating a visitor. The create, delete, activate and deactivate paths follow one pattern.
 * They persist through a service resolved from ServiceLocator, then ask
 * IOverdueVisitorsNotificationsActions whether the change affects overdue notifications and
 * process a notification message only when it answers true. Last they show an information dialog
 * and write a business log entry. CreateVisitor additionally sends VisitorCreatedMessage.
 * Exceptions are caught, logged and shown as an error dialog. The activate and deactivate paths
 * also restore the visitor's in-memory status when they fail.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Messages.Notifications;
using ElvoTor.Messages.Visitors;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Persons;
using System;

namespace ElvoTor.Actions
{
    public class VisitorActions : ActionsBase, IVisitorActions
    {
        #region Constructors
        public VisitorActions() : base()
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Shows the context menu.
        /// </summary>
        public void ShowContextMenu()
        {
            LogManager.LogTechnical(nameof(ShowContextMenu));

            var view = ViewManager.ShowViewDialog<ViewContextMenuVisitor>(nameof(ViewContextMenuVisitor));
        }


        /// <summary>
        /// Shows the card.
        /// </summary>
        public void ShowCard()
        {
            LogManager.LogTechnical(nameof(ShowCard));

            var view = ViewManager.ShowViewDialog<ViewVisitorCard>(nameof(ViewVisitorCard));
        }

        /// <summary>
        /// Shows the new card.
        /// </summary>
        public void ShowNewCard()
        {
            LogManager.LogTechnical(nameof(ShowNewCard));

            // The blank visitor from the private CreateVisitor overload is registered as a
            // parameter before the same card view used by ShowCard is opened.
            ParameterManager.AddParameter(new ShowNewVisitorCardParameter(CreateVisitor()));

            var view = ViewManager.ShowViewDialog<ViewVisitorCard>(nameof(ViewVisitorCard));
        }

        /// <summary>
        /// Creates the Visitor.
        /// </summary>
        /// <param name="Visitor">The Visitor.</param>
        public void CreateVisitor(Person visitor)
        {
            try
            {
                LogManager.LogTechnical("Settings " + visitor.ToString() + " status to inactive");

                // A number is generated only when none is set; a number supplied by the caller is
                // kept and is not checked for duplicates here.
                if (string.IsNullOrEmpty(visitor.Number))
                {
                    LogManager.LogTechnical("The Visitor Number is null or empty.");
                    LogManager.LogTechnical("Starting to retrieve the next Visitor number.");
                    var service = ServiceLocator.Current.GetService<ICountersService>();
                    LogManager.LogTechnical("Service assignment ended.");

                    // The number is the configured VisitorsDefaultNumberSuffix value followed by
                    // the next counter value. For example, a configured value V and counter 42
                    // give V42.
                    visitor.Number = LoadVisitorNumberPrefix() + service.GetNextVisitorNumber().ToString();

                    // Keeps drawing numbers until none matches another person in the current
                    // system; the visitor's own ID is passed so the visitor is not counted against
                    // itself.
                    while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, visitor.Number, visitor.ID))
                    {
                        visitor.Number = LoadVisitorNumberPrefix() + service.GetNextVisitorNumber().ToString();
                    }
                    LogManager.LogTechnical("The next Visitor number is " + visitor.Number);

                    // Counters are persisted once, after the final unused number has been chosen.
                    service.UpdateCounters();
                    LogManager.LogTechnical("The updated I retrieved from the successfully updated Counters.");
                }

                LogManager.LogTechnical("Starting to create a Visitor.");


                // The system ID and a new person ID from the system counters are assigned before
                // the visitor is stored; the counter is saved right after the ID is taken.
                visitor.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                visitor.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDPerson(ProgramContext.Current.System.CurrentSystem.ID);

                ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();

                ServiceLocator.Current.GetService<IVisitorsService>().CreateVisitor(visitor);

                // The notification check runs after the visitor is stored, and its result decides
                // whether the overdue-notification message is processed.
                bool result = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorCreated(visitor);

                LogManager.LogTechnical("Executing message " + typeof(OverdueVisitorsNewNotificationsMessage).Name);
                if (result)
                {
                    MessageManager.Process(new OverdueVisitorsNewNotificationsMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.Message_EntityCreated]);

                LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Visitors.LogBusinessCreateVisitorMessage(LogManager.GetCurrentUserInformation(),
                                                                                                                      new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)), 
                                                                                                                      "Novo visitante criado"));

                // VisitorCreatedMessage is sent only after persistence, the notification step, the
                // dialog and the business log have all completed without an exception.
                MessageManager.Send(new VisitorCreatedMessage(visitor));
            }
            catch (Exception ex)
            {
                // Steps finished before the failure, such as counter updates or the stored
                // visitor, are not undone here.
                LogManager.LogException(ex);

                LogManager.LogTechnical("Starting to send error message.");
                MessageDialogManager.ShowError(LanguageManager[LanguageResources.Message_CouldNotCreateVisitor]);
            }
        }

        /// <summary>
        /// Deletes the Visitor.
        /// </summary>
        /// <param name="Visitor">The Visitor.</param>
        public void DeleteVisitor(Person visitor)
        {
            try
            {
                // The confirmation comes first, so a refusal ends the method before any check or
                // deletion.
                LogManager.LogTechnical("Request input to confirm or cancel the action.");
                // If the answer is no just dismiss the action.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LanguageResources.Message_DeleteEntityQuestion]) != MessageDialogButtonType.Yes)
                {
                    return;
                }
                // An inactive visitor is not deleted; the user gets an information message
                // instead.
                if (visitor.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive)
                {
                    LogManager.LogTechnical("The visitor " + visitor.ToString() + " is already inactive.");

                    MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.Message_VisitorInactive]);
                    return;
                }

                LogManager.LogTechnical("Verifying if visitor has keys in possession");
                // Deletion is blocked while the visitor's ID, in the visitor's own system, still
                // has keys in possession.
                if (ServiceLocator.Current.GetService<IKeysInPossessionListService>().HasKeysInPossession(visitor.ID, 0, visitor.IDSystem))
                {
                    LogManager.LogTechnical("The visitor has keys in possession");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.Message_VisitorsKeysInPossession]);
                    return;
                }
                var visitorService = ServiceLocator.Current.GetService<IVisitorsService>();
                LogManager.LogTechnical("Starting service assignment.");

                // The overdue-notification check runs only after the visitor has been deleted, so
                // a deletion failure skips it.
                visitorService.DeleteVisitor(visitor);

                LogManager.LogTechnical("Executing message " + typeof(OverdueVisitorNotificationDeletedMessage).Name);
                if (ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorDeleted(visitor))
                {
                    MessageManager.Process(new OverdueVisitorNotificationDeletedMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.Message_EntityDeleted]);

                LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Visitors.LogBusinessDeleteVisitorMessage(LogManager.GetCurrentUserInformation(),
                                                                                                                      new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)),
                                                                                                                      "Eliminação de visitante"));
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("Starting to send error message.");
                MessageDialogManager.ShowError(LanguageManager[LanguageResources.Message_CouldNotDelete]);
            }
        }

        /// <summary>
        /// Activates the Visitor.
        /// </summary>
        /// <param name="Visitor">The Visitor.</param>
        public void ActivateVisitor(Person visitor)
        {

			// The already-active check sits outside the try, so it ends the method without any
			// dialog.
			LogManager.LogTechnical("Starting to update " + visitor.ToString() + " status to active.");

			if (visitor.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Active)
			{
				LogManager.LogTechnical("The " + visitor.ToString() + " is already active.");
				return;
			}
			try
			{
				// The status is set before UpdateVisitor so the stored record carries the new
				// value.
				visitor.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;

				LogManager.LogTechnical("Starting service assignment.");
				ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(visitor);

                // Activation raises the visitors' overdue-notification message when the check
                // reports a change.
                bool result = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorActivated(visitor);

                LogManager.LogTechnical("Executing message " + typeof(OverdueVisitorsNewNotificationsMessage).Name);
				if (result)
				{
					MessageManager.Process(new OverdueVisitorsNewNotificationsMessage());
				}

				MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.Message_EntityActivated]);

                // The business log describes the status change as an edit of a person of type
                // visitor, with its ID, number and the new Active status.
                LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Persons.LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(),
                                                                                                                  new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)), 
                                                                                                                  "Editar " + LanguageManager[LanguageResources.Label_Person] + " (" + LanguageManager[LanguageResources.CLOSE_Visitor] + ") " + "com o ID " + visitor.ID + " e Número " + visitor.Number + ". | " + LanguageManager[LanguageResources.Label_Status] + " = " + LanguageManager[LanguageResources.Label_Active] + ".",
                                                                                                                  Managers.Logs.Types.LogBusinessEntityType.Visitor,
                                                                                                                  Managers.Logs.Types.LogBusinessAction.Activate));
            }
			catch (Exception ex)
			{
				// On failure the in-memory status returns to Inactive, matching the value before
				// the change, because the method only gets here for non-active visitors.
				visitor.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive;
				LogManager.LogException(ex);

				MessageDialogManager.ShowError(LanguageManager[LanguageResources.Message_CouldNotUpdate]);
			}
		}

        /// <summary>
        /// Deactivates the Visitor.
        /// </summary>
        /// <param name="Visitor">The Visitor.</param>
        public void DeactivateVisitor(Person visitor) {

			// Mirrors ActivateVisitor with the opposite status, and uses the deleted-notification
			// message rather than the new-notifications one.
			LogManager.LogTechnical("Starting to update " + visitor.ToString() + " status to inactive.");

			if (visitor.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive)
			{
				LogManager.LogTechnical("The " + visitor.ToString() + " is already inactive.");
				return;
			}
			try
			{
				visitor.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive;

				LogManager.LogTechnical("Starting service assignment.");
				ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(visitor);

                // A true result from the deactivation check processes
                // OverdueVisitorNotificationDeletedMessage.
                bool result = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorDeactivated(visitor);

                LogManager.LogTechnical("Executing message " + typeof(OverdueVisitorNotificationDeletedMessage).Name);
				if (result)
				{
					MessageManager.Process(new OverdueVisitorNotificationDeletedMessage());
				}

				MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.Message_EntityInactivated]);

                LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Persons.LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(),
                                                                                                                  new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)),
                                                                                                                  "Editar " + LanguageManager[LanguageResources.Label_Person] + " (" + LanguageManager[LanguageResources.CLOSE_Visitor] + ") " + "com o ID " + visitor.ID + " e Número " + visitor.Number + ". | " + LanguageManager[LanguageResources.Label_Status] + " = " + LanguageManager[LanguageResources.Label_Inactive] + ".",
                                                                                                                  Managers.Logs.Types.LogBusinessEntityType.Visitor, 
                                                                                                                  Managers.Logs.Types.LogBusinessAction.Deactivate));
            }
			catch (Exception ex)
			{
                // Restores Active, the in-memory status the visitor had before this method changed
                // it.
                visitor.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;
				LogManager.LogException(ex);

				MessageDialogManager.ShowError(LanguageManager[LanguageResources.Message_CouldNotUpdate]);
			}
		}
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the configured VisitorsDefaultNumberSuffix value, which CreateVisitor places in
        /// front of the counter value.
        /// </summary>
        private string LoadVisitorNumberPrefix()
        {
            return CLIQConfiguration.VisitorsDefaultNumberSuffix;
        }
        /// <summary>
        /// Builds the default for a new card: type Visitor, status Active and no number. An empty
        /// number makes CreateVisitor generate one when the card is saved.
        /// </summary>
        private Person CreateVisitor()
        {
            var defaultVisitor = new Person() { Type = ElvoTor.DataModel.SubModel.Person.PersonType.Visitor, Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active };
            defaultVisitor.CreationDateTime = DateTime.Now;

            // The entry time is copied from CreationDateTime, so both hold the same instant.
            defaultVisitor.VisitorInDateTime = defaultVisitor.CreationDateTime.Value;


            return defaultVisitor;
        }
        #endregion
    }
}

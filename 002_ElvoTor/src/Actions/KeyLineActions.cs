/*
 * Opens the key-line views and creates and deletes key lines. Creation fills in mode, system, ID
 * and position, then stores the line, advances the system counters and creates the line's access
 * record. Only after that does it broadcast KeyLineCreatedMessage and write a business log entry.
 * Deletion refuses lines that still hold mechanical keys and asks for confirmation. It then
 * removes the line, its access record and the cylinder changes tied to it, broadcasts
 * KeyLineDeletedMessage and logs. Both operations report the outcome in a dialog and swallow
 * exceptions after logging them.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Keys;
using System;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Context;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using DM=ElvoTor.DataModel;
using UIM=ElvoTor.UIModel;
using LBM=ElvoTor.Managers.Logs.LogBusinessMessages.Keys;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Key Line actions
    /// </summary>
    public class KeyLineActions: ActionsBase, IKeyLineActions
    {
        #region "Constructors region"

        /// <summary>
        /// Default constructor
        /// </summary>
        public KeyLineActions()
        {

        }

        #endregion

        #region "Public methods region"

        /// <summary>
        /// Show context menu of key line card
        /// </summary>
        public void ShowContextMenu()
        {
            LogManager.LogTechnical($"Process '{KnownKeysLog.ContextMenu.KeyLinesContextMenu}"); 

            ViewManager.ShowViewDialog<ViewContextMenuKeyLine>($"Key line context menu");
        }

        /// <summary>
        /// Show key line card
        /// </summary>
        public void ShowCard()
        {
            // As with the context menu, the log entry precedes the view, so it is kept even if the
            // view fails to open.
            LogManager.LogTechnical($"Process '{KnownKeysLog.Cards.KeyLineCard}"); 

            ViewManager.ShowViewDialog<ViewKeyLineCard>($"Key line card");
        }

        /// <summary>
        /// Create a key line
        /// </summary>
        /// <param name="keyLine">Key line card</param>
        public void CreateKeyLine(DM.KeyLine keyLine)
        {
            LogManager.LogTechnical($"Process '{KnownKeysLog.CreateKeyLine}"); 

            try
            {
                // Any creation mode or system the caller set on the object is overwritten: the
                // mode becomes Manually and the system becomes the one currently open.
                keyLine.CreationMode = ElvoTor.Types.Keys.KeyCreationMode.Manually;
                keyLine.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;

                LogManager.LogTechnical($"Get next ID of key line");

                var systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
                // The ID comes from the counters of the line's own system before the line is
                // stored. The counters are only persisted at the UpdateSystemCounters call further
                // down.
                int newIDKeyLine = systemCountersService.GetNextIDKeyLine(keyLine.IDSystem);
                keyLine.ID = newIDKeyLine;
                // The position is the ID offset by 99999, so ID 3 gives position 100002.
                keyLine.LinePosition = keyLine.ID + 99999;

                LogManager.LogTechnical($"Creates an key line");

                var keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                // If storing the line throws, the counter update, access creation, message and
                // business log are all skipped.
                keyLinesService.CreateKeyLine(keyLine);

                LogManager.LogTechnical($"Update system counters");

                systemCountersService.UpdateSystemCounters();

                // The access record uses the same key as the deletion lookup: system, key type
                // KeyLine and the new ID.
                var newkeyLineAccesses = ServiceLocator.Current.GetService<IAccessesService>().CreateAccesses(keyLine.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.KeyLine, keyLine.ID);

                LogManager.LogTechnical($"Send message 'KeyLineCreatedMessage'");

                // Listeners receive the same key-line object that was just stored, with its
                // assigned ID and position.
                MessageManager.Send(new KeyLineCreatedMessage(keyLine));

                // The business entry identifies the line by system number, name and marking.
                LogManager.LogBusiness(new LBM.LogBusinessCreateManuallyKeyMessage(
                        LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        KnownKeysLog.BusinessLog.CreateManuallyKeyMessage,
                        LogBusinessEntityType.KeyLine,
                        new LogBusinessMechanicalEntityIDInformation(
                            ProgramContext.Current.System.CurrentSystem.SystemNumber,
                            keyLine.Name,
                            keyLine.Marking)));

                MessageDialogManager.ShowInformation(LanguageManager[ElvoTor.Resources.KnownLanguageResourcesIDs.KeyGroup_Creation_Ok]);
            }
            catch (Exception ex)
            {
                // Steps that already completed before an exception, such as storing the line or
                // updating counters, are not undone here.
                LogManager.LogException(ex);
                LogManager.LogTechnical($"Process '{KnownKeysLog.CreateKeyLine}' failed due to '{ex.Message}'");                
                MessageDialogManager.ShowError(LanguageManager[ElvoTor.Resources.KnownLanguageResourcesIDs.KeyGroup_Creation_Failed]);
            }
        }

        /// <summary>
        /// Delete a key line
        /// </summary>
        /// <param name="keyLine">Key line item</param>
        public void DeleteKeyLine(ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter keyLine)
        {
            LogManager.LogTechnical($"Process '{KnownKeysLog.DeleteKeyLine}"); 

            // Any mechanical key count above zero stops the deletion with a warning and leaves
            // everything unchanged.
            if (keyLine.UnderlyingKeyLine.MechanicalKeyQty > 0)
            {
                MessageDialogManager.ShowWarning(LanguageManager[ElvoTor.Resources.KnownLanguageResourcesIDs.KeyLine_Deleting_HasMechanicalKeys]);
                return;
            }

            // Only an explicit Yes continues. Any other button result returns with nothing
            // deleted.
            var deleteQuestion = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[ElvoTor.Resources.KnownLanguageResourcesIDs.KeyGroup_Delete_Confirmation]);
            if (deleteQuestion != MessageDialogButtonType.Yes)
            {
                return;
            }

            try
            {
                LogManager.LogTechnical($"Deletes an key line");

                var keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                // The line is removed first, then its access record is found by the key used at
                // creation and deleted, then the cylinder changes for the line are deleted through
                // IEventActions.
                keyLinesService.DeleteKeyLine(keyLine.UnderlyingKeyLine);
                var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                accessesService.DeleteAccesses(accessesService.GetAccessesByID(keyLine.UnderlyingKeyLine.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.KeyLine, keyLine.UnderlyingKeyLine.ID));
                ServiceLocator.Current.GetService<IEventActions>().DeleteChangesInCylindersByKeyLines(keyLine.UnderlyingKeyLine);

                // The message carries the list adapter that was passed in, not the underlying key
                // line.
                MessageManager.Send(new KeyLineDeletedMessage(keyLine));

                LogManager.LogTechnical($"Write business log");

                LogManager.LogBusiness(new LBM.LogBusinessDeleteManuallyKeyMessage(
                        LogManager.GetCurrentUserInformation(),
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        KnownKeysLog.BusinessLog.DeleteManuallyKeyMessage,
                        LogBusinessEntityType.KeyLine,
                        new LogBusinessMechanicalEntityIDInformation(
                            ProgramContext.Current.System.CurrentSystem.SystemNumber,
                            keyLine.Name,
                            keyLine.Marking)));

                MessageDialogManager.ShowInformation(LanguageManager[ElvoTor.Resources.KnownLanguageResourcesIDs.KeyGroup_Deleting_Ok]);
            }
            catch (Exception ex)
            {
                // A failure partway through leaves earlier deletions in place, because this
                // handler only logs and reports.
                LogManager.LogException(ex);
                LogManager.LogTechnical($"Process '{KnownKeysLog.DeleteKeyLine}' failed due to '{ex.Message}'");                
                MessageDialogManager.ShowError(LanguageManager[ElvoTor.Resources.KnownLanguageResourcesIDs.KeyGroup_Deleting_Failed]);
            }
        }

        #endregion

    }
}

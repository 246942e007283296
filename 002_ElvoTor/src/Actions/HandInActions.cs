/*
 * Records the return of handed-out keys (C-Keys, mechanical keys and electronic keys) and opens
 * the dialogs that lead to a hand-in. Each hand-in method follows the same path. It checks the
 * user's edit right, takes the next hand-in ID from the system counters and stores the hand-in. It
 * then resets the key to in stock with no holder, links the original hand-out to the new hand-in,
 * and notifies the overdue-notification logic, the user and the message bus. An electronic hand-in
 * can also strip dynamic accesses from every cylinder of the system through CleanDynamicAccesses.
 * ShowSelectHandInKeyList and HandInKey route a chosen key to the matching hand-in method by its
 * runtime type.
 */
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Events;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Views.HandIn;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandIn;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Views.HandOutInTextTemplates;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Services are fetched from the service locator inside each method, and the class declares no
    /// fields of its own, so calls do not share state through it.
    /// </summary>
    public class HandInActions : ActionsBase, IHandInActions
    {
        #region Constructors

        public HandInActions()
        {
        }

        #endregion

        #region IHandInActions Members
        #region Hand In CKey

        /// <summary>
        /// Hands in a C-Key and returns true on success, false on a failed right check or any
        /// exception. handIn.HandOut must be populated, because its IDKey, IDUser and KeyType are
        /// read. handIn.IDHandOut must name an existing hand-out. When silent is true, only the
        /// success dialog is suppressed; the error dialog in the catch is still shown.
        /// </summary>
        public bool HandInCKey(HandIn handIn, bool silent)
        {
            LogManager.LogTechnical("Start");

            //Check rights
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CKeyHandInOutListLostBroken, true))
            {
                // Nothing is written when the right check fails, so the caller can retry later
                // without leftovers.
                return false;
            }

            LogManager.LogTechnical("Hand In for IDSystem: " + handIn.IDSystem.ToString());
            LogManager.LogTechnical("IDCKey: " + handIn.HandOut.IDKey.ToString());

            try
            {
                IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                CKey cKey;
                User user;

                LogManager.LogTechnical("Get Next ID");

                //Save hand in
                ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
                //Get next ID
                int nextID = systemCountersService.GetNextIDHandIn(handIn.IDSystem);
                // The ID is set on the object before CreateHandIn, so the stored hand-in, the
                // key's IDHandIn and the hand-out's IDHandIn all carry the same value.
                handIn.ID = nextID;

                LogManager.LogTechnical("Update system counters");
                systemCountersService.UpdateSystemCounters();

                LogManager.LogTechnical("Create");
                ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);

                LogManager.LogTechnical("Keyholder update");
                
                //Update CKey status and Keyholder
                cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(handIn.IDSystem, handIn.HandOut.IDKey);
                // Zero in IDUser stands for no user here, mirroring user.IDCKey = 0 below.
                // IDHandIn points the key at this hand-in record.
                cKey.Status = CKeyStatus.InStock;
                cKey.IDUser = 0;
                cKey.IDHandIn = handIn.ID;
                ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey(cKey);

                //Update the hand out - set the hand in
                HandOut handOut = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(handIn.IDSystem, handIn.IDHandOut);
                // Linking the hand-out to the hand-in is what marks that hand-out as closed.
                handOut.IDHandIn = handIn.ID;
                ServiceLocator.Current.GetService<IHandOutsService>().UpdateHandOut(handOut);

                //Update user
                user = usersService.GetUserByID(handIn.IDSystem, handIn.HandOut.IDUser);
                // Clearing IDCKey detaches the C-Key from the user who held it, the user being
                // taken from the hand-out and not from the key.
                user.IDCKey = 0;
                usersService.UpdateUser(user);

                //Check for overdue notification delete
                bool removeOverdueKeyNotification = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandedIn(
                    handIn.IDSystem, handIn.HandOut.KeyType, handIn.HandOut.IDKey);

                // The success dialog comes after all database writes, so it only appears when
                // every update above has gone through.
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageGroupType.DIALOG_CKEYHANDIN]);

                }

                // OverdueKeyNotificationDeletedMessage is processed only when CheckForKeyHandedIn
                // reported that an overdue notification for this key was removed.
                if (removeOverdueKeyNotification)
                {
                    MessageManager.Process<OverdueKeyNotificationDeletedMessage>(new OverdueKeyNotificationDeletedMessage());
                }

                LogManager.LogTechnical("Messaging action");
                MessageManager.Send<CKeyUpdatedMessage>(new CKeyUpdatedMessage(cKey));

                Person employee = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(user.IDSystem, user.IDEmployee);

                return true;
            }
            catch (Exception ex)
            {
                // Steps that finished before the exception, such as the created hand-in or the
                // updated key, are not undone in this block.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageGroupType.MSG_CKEY_HAND_IN_FAILED]);

                return false;
            }

        }

        #endregion

        #region Hand In Mechanical Key

        /// <summary>
        /// Hands in a mechanical key, following the same steps as HandInCKey but under the
        /// HandInOutUserKey right. It also raises a status-change event, writes a business log
        /// entry and refreshes the key lists. handIn.HandOut must be set, since its IDKey, KeyType,
        /// PersonType, IDPerson and IDSystem are read.
        /// </summary>
        public bool HandInMechanicalKey(HandIn handIn, bool silent)
        {
            LogManager.LogTechnical("Start");

            //Check rights
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true))
            {
                return false;
            }

            LogManager.LogTechnical("Hand In for IDSystem: " + handIn.IDSystem.ToString());
            LogManager.LogTechnical("IDKey: " + handIn.HandOut.IDKey.ToString());

            try
            {
                MechanicalKey mechanicalKey = null;

                LogManager.LogTechnical("Get Next ID");

                //Save hand in
                ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
                //Get next ID
                int nextID = systemCountersService.GetNextIDHandIn(handIn.IDSystem);
                handIn.ID = nextID;

                LogManager.LogTechnical("Update system counters");
                systemCountersService.UpdateSystemCounters();

                LogManager.LogTechnical("Create");
                ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);

                LogManager.LogTechnical("Keyholder update");

                //Update status and Keyholder
                mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(handIn.IDSystem, handIn.HandOut.IDKey);
                // IDKeyHolder 0 means the key has no holder, and IDHandIn ties the key to the
                // hand-in just created.
                mechanicalKey.Status = KeyStatus.InStock;
                mechanicalKey.IDKeyHolder = 0;
                mechanicalKey.IDHandIn = handIn.ID;
                ServiceLocator.Current.GetService<IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);

                //Update the hand out - set the hand in
                HandOut handOut = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(handIn.IDSystem, handIn.IDHandOut);
                handOut.IDHandIn = handIn.ID;
                ServiceLocator.Current.GetService<IHandOutsService>().UpdateHandOut(handOut);

                //Check for overdue notification delete
                bool removeOverdueKeyNotification = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandedIn(
                    handIn.IDSystem, handIn.HandOut.KeyType, handIn.HandOut.IDKey);

                //Create event
                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");


                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageGroupType.DIALOG_MECHANICALKEYHANDIN]);

                }

                if (removeOverdueKeyNotification)
                {
                    MessageManager.Process<OverdueKeyNotificationDeletedMessage>(new OverdueKeyNotificationDeletedMessage());
                }

                LogManager.LogTechnical("Messaging action");

                Person person = null;

                // The person who held the key comes from the employee service or the visitor
                // service, depending on the hand-out's PersonType.
                if (handIn.HandOut.PersonType == HandOutPersonType.Employee)
                {
                    person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handIn.IDSystem, handIn.HandOut.IDPerson);
                }
                if (handIn.HandOut.PersonType == HandOutPersonType.Visitor)
                {
                    person = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handIn.IDSystem, handIn.HandOut.IDPerson);
                }

                //Clear key marking text after hand In (workaround to IDKeyHolder/IDBearer misconceptions)
                person.KeyMarking = "";

                // The business log identity is generated from both the key and the person, so
                // person must have been loaded above.
                LogManager.LogBusiness(new LogBusinessHandInMechanicalKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandInMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey,person))));

                MessageManager.Send<MechanicalKeyUpdatedMessage>(new MechanicalKeyUpdatedMessage(mechanicalKey));

                // The lockchart key list for the system is reset first, then the key list entry is
                // replaced with the updated key, so both views reflect the new status.
                ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handIn.HandOut.IDSystem);
                ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(mechanicalKey);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageGroupType.MSG_HANDIN_MECHANICAL_KEY_FAILED]);

                return false;
            }

        }

        #endregion

        #region Hand In Electronic Key

        /// <summary>
        /// Hands in an electronic key and returns true on success. When accessesCleaned is true,
        /// the key's validity and schedule are also reset and its dynamic cylinder accesses are
        /// removed. The rest matches HandInMechanicalKey, including the event, business log and key
        /// list refresh.
        /// </summary>
        public bool HandInElectronicKey(HandIn handIn, bool accessesCleaned, bool silent)
        {
            LogManager.LogTechnical("Start");

            //Check rights
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true))
            {
                return false;
            }

            LogManager.LogTechnical("Hand In for IDSystem: " + handIn.IDSystem.ToString());
            LogManager.LogTechnical("IDKey: " + handIn.HandOut.IDKey.ToString());

            try
            {
                ElectronicKey electronicKey = null;

                LogManager.LogTechnical("Get Next ID");

                //Save hand in
                ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
                //Get next ID
                int nextID = systemCountersService.GetNextIDHandIn(handIn.IDSystem);
                handIn.ID = nextID;

                LogManager.LogTechnical("Update system counters");
                systemCountersService.UpdateSystemCounters();

                LogManager.LogTechnical("Create");
                ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);

                LogManager.LogTechnical("Keyholder update");

                //Update status and Keyholder
                electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(handIn.IDSystem, handIn.HandOut.IDKey);

                ElectronicKey electronicKeyClone = electronicKey.CloneEntity();


                // Only a HandedOut status is turned into InStock; any other status is kept while
                // the holder is still cleared.
                if (electronicKey.Status == KeyStatus.HandedOut)
                {
                    electronicKey.Status = KeyStatus.InStock;
                }
                electronicKey.IDKeyHolder = 0;
                electronicKey.IDHandIn = handIn.ID;

                // Validity becomes Never with no from and to dates. CleanScheduleData receives the
                // old ScheduleMode before the mode is switched to Standard, so the data belonging
                // to the previous mode is cleaned.
                if (accessesCleaned)
                {
                    //Clean dynmaic data
                    electronicKey.ValidityMode = KeyValidityMode.Never;
                    electronicKey.ValidityFrom = null;
                    electronicKey.ValidityTo = null;
                    new KeyScheduleUtils().CleanScheduleData(electronicKey.ScheduleMode, electronicKey.ScheduleData);
                    electronicKey.ScheduleMode = KeyScheduleMode.Standard;
                }

                // The key is saved before the hand-out is linked and before accesses are cleaned,
                // so a failure in the later steps leaves the key already in stock.
                ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);

                //Update the hand out - set the hand in
                HandOut handOut = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(handIn.IDSystem, handIn.IDHandOut);
                handOut.IDHandIn = handIn.ID;
                ServiceLocator.Current.GetService<IHandOutsService>().UpdateHandOut(handOut);

                //Clean accesses
                if(accessesCleaned)
                {
                    // A failed access cleanup does not stop the hand-in. It shows an information
                    // dialog and carries on, so the method can still return true.
                    // CleanDynamicAccesses may already have shown its own dialog, so two messages
                    // can appear.
                    if (!CleanDynamicAccesses(electronicKey))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageGroupType.MSG_FAILED_TO_CLEAN_DYNAMIC_ACCESSES]);
                    }
                }

                //Create event
                ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");


                //Check for overdue notification delete
                bool removeOverdueKeyNotification = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandedIn(
                    handIn.IDSystem, handIn.HandOut.KeyType, handIn.HandOut.IDKey);

                // As in the other hand-ins, silent suppresses only this success dialog.
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageGroupType.DIALOG_ELECTRONICKEYHANDIN]);

                }

                if (removeOverdueKeyNotification)
                {
                    MessageManager.Process<OverdueKeyNotificationDeletedMessage>(new OverdueKeyNotificationDeletedMessage());
                }

                LogManager.LogTechnical("Messaging action");

                Person person = null;

                // Person is loaded the same way as in HandInMechanicalKey, and its KeyMarking is
                // cleared below.
                if (handIn.HandOut.PersonType == HandOutPersonType.Employee)
                {
                    person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handIn.IDSystem, handIn.HandOut.IDPerson);
                }
                if (handIn.HandOut.PersonType == HandOutPersonType.Visitor)
                {
                    person = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handIn.IDSystem, handIn.HandOut.IDPerson);
                }

                //Clear key marking text after hand In (workaround to IDKeyHolder/IDBearer misconceptions)
                person.KeyMarking = "";

                LogManager.LogBusiness(new LogBusinessHandInElectronicKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandInElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, person))));

                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(electronicKey));

                // The refresh order matches the mechanical hand-in: the lockchart key list is
                // reset, then the single key list element is updated.
                ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handIn.HandOut.IDSystem);
                ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(electronicKey);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageGroupType.MSG_HANDIN_ELECTRONIC_KEY_FAILED]);

                return false;
            }

        }
        #endregion

        #region Hand in

        /// <summary>
        /// Opens the C-Key hand-in selection dialog. This method does not hand in anything itself.
        /// </summary>
        public void ShowSelectHandInCKeyList()
        {
            LogManager.LogTechnical("Start");

            ViewManager.ShowViewDialog<ViewSelectHandInCKeyList>(LanguageGroupType.TITLE_SELECT_CKEY_HAND_IN);
        }

        /// <summary>
        /// The key selected in the list (HandInKeySelectedMessage) is handed in once the list
        /// closes, closing its hand-out.
        /// </summary>
        public void ShowSelectHandInKeyList()
        {
            LogManager.LogTechnical("Start");

            // selectedKey is captured by the lambda, so the last HandInKeySelectedMessage received
            // while the dialog is open decides which key is handed in.
            KeyListItemAdapter selectedKey = null;
            Action<HandInKeySelectedMessage> keySelected = message => selectedKey = message.SelectedItem;

            // The subscription lasts only while the modal dialog is shown. The finally block
            // removes the handler even if showing the dialog throws, so later messages cannot
            // change selectedKey.
            MessageManager.Subscribe(keySelected);
            try
            {
                ViewSelectHandInKeyList viewSelectHandInKeyList = ViewManager.ShowViewDialog<ViewSelectHandInKeyList>(LanguageGroupType.TITLE_SELECT_HANDIN_KEY);
            }
            finally
            {
                MessageManager.Unsubscribe(keySelected);
            }

            // The adapter is tried as mechanical first and then as electronic. The cast to object
            // lets both sides of ?? share one type. If the dialog closed without a selection, or
            // with another adapter type, null is passed and HandInKey does nothing.
            HandInKey((object)(selectedKey as KeyListItemMechanicalKeyAdapter)?.UnderlyingMechanicalKey ?? (selectedKey as KeyListItemElectronicKeyAdapter)?.UnderlyingElectronicKey);
        }

        /// <summary>
        /// Hands in the mechanical, electronic or C-Key given, closing its hand-out.
        /// </summary>
        public void HandInKey(object key)
        {
            // Dispatches on the runtime type. The key's IDSystem and IDHandOut build a fresh
            // hand-in, the success dialog is shown, and for electronic keys accessesCleaned is
            // false, so validity, schedule and accesses are kept. Any other type, including null,
            // is ignored.
            if (key is MechanicalKey mechanicalKey)
                HandInMechanicalKey(CreateHandIn(mechanicalKey.IDSystem, mechanicalKey.IDHandOut), false);
            else if (key is ElectronicKey electronicKey)
                HandInElectronicKey(CreateHandIn(electronicKey.IDSystem, electronicKey.IDHandOut), false, false);
            else if (key is CKey cKey)
                HandInCKey(CreateHandIn(cKey.IDSystem, cKey.IDHandOut), false);
        }

        /// <summary>
        /// Builds an unsaved hand-in with an empty text. Its ID is assigned later by the hand-in
        /// method from the system counters.
        /// </summary>
        private HandIn CreateHandIn(int idSystem, int idHandOut)
        {
            return new HandIn()
            {
                IDSystem = idSystem,
                CreationDateTime = DateTime.Now,
                IDHandOut = idHandOut,
                HandInText = string.Empty
            };
        }

        #region Text Templates

        /// <summary>
        /// Registers a parameter selecting the HandIn template type with ParameterManager before
        /// opening the shared hand-out/hand-in template dialog.
        /// </summary>
        public void ShowSelectHandInTextTemplateList()
        {
            LogManager.LogTechnical("Start");

            //Parameters
            ParameterManager.AddParameter(new ShowSelectHandOutInTextTemplateParameter(HandOutInTextTemplateType.HandIn));

            ViewManager.ShowViewDialog<ViewSelectHandOutInTextTemplateList>(LanguageGroupType.TITLE_HANDOUTIN_LETTER_TEMPLATES_SELECT);
        }

        #endregion


        #endregion

        #region Clean dynamic accesses

        /// <summary>
        /// Removes dynamic accesses of an electronic key on every cylinder of its system. It
        /// returns false when the accesses cannot be loaded or any step throws, and true otherwise,
        /// even if no access changed. Each changed cylinder gets an access-change event. The
        /// accesses are written back once at the end, and only if something changed.
        /// </summary>
        public bool CleanDynamicAccesses(ElectronicKey electronicKey)
        {
            LogManager.LogTechnical("Start");

            LogManager.LogTechnical("Get key access");

            //Service
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();


            // saveToDB turns true on the first changed cylinder. With no change, the accesses are
            // not written to the database at all.
            bool saveToDB = false;
            List<int> indexList = new List<int>();
            List<AccessTypes> accessTypesOldList = new List<AccessTypes>();
            Accesses accesses = null;

            try
            {
                #region Load accesses

                LogManager.LogTechnical("Get accesses");
                //Get accesses
                accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                // A missing accesses record ends the cleanup with an error dialog and false,
                // before any cylinder is visited.
                if (accesses == null)
                {
                    LogManager.LogTechnical("Failed to get accesses from database.");
                    MessageDialogManager.ShowError(LanguageManager[LanguageGroupType.MSG_GET_ACCESS_FROM_DB_FAILED]);
                    return false;
                }

                #endregion

                #region Process

                //Get cylinders
                LogManager.LogTechnical("Get cylinders");
                ObservableCollection<Cylinder> cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(electronicKey.IDSystem);

                //Remove Access transition
                LockchartAccessesTransitionManagerRemoveDynamic transitionManager = new LockchartAccessesTransitionManagerRemoveDynamic();

                //Update all dynamic cylinders
                for (int i = 0; i < cylinders.Count; i++)
                {
                    // Each cylinder's AccessesIndex selects its slot in the key's accesses, so
                    // GetAccess and SetAccess address the same entry for that cylinder.
                    int accessIndex = cylinders[i].AccessesIndex;
                    AccessTypes accessTypeOld = accesses.GetAccess(accessIndex);
                    // The transition manager maps the old access to the value with the dynamic
                    // part removed. An unchanged result means the cylinder had no dynamic access
                    // to remove, and the cylinder is skipped.
                    AccessTypes accessTypeNew = transitionManager.Transition(accessTypeOld);

                    //Check of change
                    if (accessTypeOld != accessTypeNew)
                    {
                        saveToDB = true;
                        indexList.Add(accessIndex);
                        accessTypesOldList.Add(accessTypeOld);
                        accesses.SetAccess(accessIndex, accessTypeNew);

                        // The event side defaults to Both. An EM cylinder reports side A and an ME
                        // cylinder side B, and every other cylinder type stays Both.
                        LockchartAccessSide accessSide = LockchartAccessSide.Both;
                        switch(cylinders[i].Type)
                        {
                            case CylinderType.EM:
                                accessSide = LockchartAccessSide.A;
                                break;
                            case CylinderType.ME:
                                accessSide = LockchartAccessSide.B;
                                break;
                        }
                        //Remove dynamic access = dynamic remove event
                        eventActions.GenerateDynamicKeyAccessChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, cylinders[i].ID, accessSide, EventAccessChangeType.RemoveAccessRequired);
                    }
                }

                //Save in database
                if (saveToDB)
                {
                    LogManager.LogTechnical("Save accesses overvie database.");
                    // All changed slots are saved in this single update after the loop, rather
                    // than one write per cylinder.
                    accessesService.UpdateAccesses(accesses);
                }

                LogManager.LogTechnical("Refresh lockchart.");
                //Refresh lockchart
                MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());

                return true;

                #endregion
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Failures here show an information dialog rather than an error dialog and return
                // false. Changes already made to the in-memory accesses are not saved, because the
                // update call is skipped.
                MessageDialogManager.ShowInformation(LanguageManager[LanguageGroupType.MSG_FAILED_TO_REMOVE_DYNAMIC_KEY_ACCESSES]);
                return false;
            }
        }

        #endregion

        #endregion

    }
}

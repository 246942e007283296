/*
 * Imports SGUFI hand-out records as hand-outs, linking each to its person and to an electronic or
 * mechanical key found through the old-ID lookups in the adapter context. Save walks the records
 * in order behind a cancellable progress bar and numbers created hand-outs from 2. A record whose
 * person or key cannot be resolved is reported through SkipElement and skipped, and a missing
 * person also returns a still handed-out key to stock. An unknown key type throws and stops the
 * run. Each created hand-out's key is then updated to show it handed out to that person, and a
 * business log entry records the migration.
 */
using System;
using ElvoTor.CustomExceptions.HandOuts;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BHandOutsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BHandOutsAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        public void Save()
        {
            // Services are resolved once and reused for every record.
            IElectronicKeysService electronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IMechanicalKeysService mechanicalKeyService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            IPersonsService personsService = ServiceLocator.Current.GetService<IPersonsService>();

            int handoutsCount = AdapterContext.ImportedData.HandOuts.Count;
            // The bar spans 0 to the record count and is set to index+1 at the start of each
            // iteration, so skipped records count as progress too.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, handoutsCount, 0);

            // Hand-out IDs start at 2 and advance only for created hand-outs, so skipped records
            // leave no gaps: four records with the second skipped give IDs 2, 3 and 4.
            int handOutNr = 2;
            // Declared outside the loop and overwritten by each TryGetValue, which sets them to
            // null on a miss.
            ElectronicKey key = null;
            MechanicalKey mechanicalKey = null;
            Person person = null;
            for (int handoutsIdx = 0; handoutsIdx < handoutsCount; handoutsIdx++)
            {
                // Cancellation is checked before each record, so a cancel stops between records,
                // and the records already saved remain.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, handoutsCount, handoutsIdx + 1);

                SGUFISectionHandOuts_1_1 sgufiHandout = AdapterContext.ImportedData.HandOuts[handoutsIdx];
                HandOut handout = new HandOut();

                handout.IDSystem = AdapterContext.IDSystem;
                handout.ID = handOutNr;

                // Without a person no hand-out is created. Any key the lookup still shows as
                // HandedOut is set back to InStock and saved, so it is not left held by no one.
                if (!AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(sgufiHandout.IDPerson, out person))
                {
                    SkipElement(FileFormatsImportIssueElementType.HandOut, sgufiHandout.IDHandOut.ToString(), FileFormatsImportIssueReason.InvalidElement,
                        LanguageManager[Language.FIELD_HandOut_Person], sgufiHandout.IDPerson.ToString());

                    if (GetKeyType(sgufiHandout) == HandOutKeyType.ElectronicKey)
                    {
                        if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(sgufiHandout.PIDKey, out key))
                        {
                            if (key.Status == KeyStatus.HandedOut)
                            {
                                key.Status = KeyStatus.InStock;
                                electronicKeyService.UpdateElectronicKey(key);
                            }
                        }
                    }

                    if (GetKeyType(sgufiHandout) == HandOutKeyType.MechanicalKey)
                    {
                        if (AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(sgufiHandout.PIDKey, out mechanicalKey))
                        {
                            if (mechanicalKey.Status == KeyStatus.HandedOut)
                            {
                                mechanicalKey.Status = KeyStatus.InStock;
                                mechanicalKeyService.UpdateMechanicalKey(mechanicalKey);
                            }
                        }
                    }

                    // handOutNr is not advanced on this path.
                    continue;
                }

                // Reloads the person through the service by system and ID, and the hand-out stores
                // that reloaded ID.
                person = personsService.GetPersonByID(person.IDSystem, person.ID);
                handout.IDPerson = person.ID;
                // Person types other than Employee and Visitor leave PersonType at its default.
                if (person.Type == PersonType.Employee)
                {
                    handout.PersonType = HandOutPersonType.Employee;
                }

                if (person.Type == PersonType.Visitor)
                {
                    handout.PersonType = HandOutPersonType.Visitor;
                }

                handout.KeyType = GetKeyType(sgufiHandout);
                // Type keys other than 1, 3 and 5 are logged and then thrown, ending the import at
                // this record while earlier hand-outs stay saved.
                if (handout.KeyType == HandOutKeyType.None)
                {
                    LogManager.LogException(new HandOutsImportingInvalidDataException(sgufiHandout.TypeKey.ToString(), sgufiHandout.PIDKey.ToString(),
                        sgufiHandout.IDPerson.ToString(), Language.FIELD_HandOut_KeyType, sgufiHandout.TypeKey.ToString()));
                    throw new HandOutsImportingInvalidDataException(sgufiHandout.TypeKey.ToString(), sgufiHandout.PIDKey.ToString(),
                        sgufiHandout.IDPerson.ToString(), Language.FIELD_HandOut_KeyType, sgufiHandout.TypeKey.ToString());
                }

                // A CKey type (5) passes both key branches untouched, so that hand-out is saved
                // without IDKey, and no key update or business log follows.
                if (handout.KeyType == HandOutKeyType.ElectronicKey)
                {
                    // A missing electronic key skips the record without changing any key status.
                    if (!AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(sgufiHandout.PIDKey, out key))
                    {
                        SkipElement(FileFormatsImportIssueElementType.HandOut, sgufiHandout.IDHandOut.ToString(), FileFormatsImportIssueReason.InvalidElectronicKey,
                            LanguageManager[Language.FIELD_HandOut_KeyId], sgufiHandout.PIDKey.ToString());
                        continue;
                    }

                    // The reloaded key takes the hand-out link, HandedOut status and holder, but
                    // these reach storage only through UpdateElectronicKey after the hand-out is
                    // created.
                    key = electronicKeyService.GetElectronicKeyByID(key.IDSystem, key.ID);
                    handout.IDKey = key.ID;

                    key.IDHandOut = handout.ID;
                    key.Status = KeyStatus.HandedOut;
                    key.IDKeyHolder = handout.IDPerson;
                }

                if (handout.KeyType == HandOutKeyType.MechanicalKey)
                {
                    if (!AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(sgufiHandout.PIDKey, out mechanicalKey))
                    {
                        SkipElement(FileFormatsImportIssueElementType.HandOut, sgufiHandout.IDHandOut.ToString(), FileFormatsImportIssueReason.InvalidMechanicalKey,
                            LanguageManager[Language.FIELD_HandOut_KeyId], sgufiHandout.PIDKey.ToString());
                        continue;
                    }

                    // Same as the electronic branch: changes on the reloaded mechanical key are
                    // saved only after CreateHandOut.
                    mechanicalKey = mechanicalKeyService.GetMechanicalKeyByID(mechanicalKey.IDSystem, mechanicalKey.ID);
                    handout.IDKey = mechanicalKey.ID;

                    mechanicalKey.IDHandOut = handout.ID;
                    mechanicalKey.Status = KeyStatus.HandedOut;
                    mechanicalKey.IDKeyHolder = handout.IDPerson;
                }

                // No hand-in or user is linked, and the text is empty; creation and hand-out times
                // both come from OutDateTime.
                handout.IDHandIn = 0;
                handout.IDUser = 0;
                handout.HandOutText = "";
                handout.CreationDateTime = sgufiHandout.OutDateTime;
                handout.HandOutDateTime = sgufiHandout.OutDateTime;
                handout.HandInDateTime = sgufiHandout.InDateTime;

                // A hand-in time in year 9999 is stored as DateTime.MinValue instead.
                if (handout.HandInDateTime.Year == 9999)
                {
                    handout.HandInDateTime = DateTime.MinValue;
                }

                IHandOutsTransceiver handOutsTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
                handOutsTransceiver.CreateHandOut(handout);

                // Both counters advance only after CreateHandOut returns.
                handOutNr++;
                AdapterContext.ImportedHandOuts++;

                var logMgr = ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>();
                // The key is saved only after its hand-out exists. A migration entry is then
                // logged, with an identity built from that key and the person.
                if (handout.KeyType == HandOutKeyType.ElectronicKey)
                {
                    electronicKeyService.UpdateElectronicKey(key);
                    logMgr.LogBusiness(new LogBusinessSGUFIMigrateEntityMessage(logMgr.GetCurrentUserInformation(),
                        AdapterContext.ImportedData.System.SystemNr, CylinderActionTypes.I, LogBusinessEntityType.HandOut,
                        new LogBusinessCustomEntityIDInformation(
                            new HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(key, person))));
                }

                if (handout.KeyType == HandOutKeyType.MechanicalKey)
                {
                    mechanicalKeyService.UpdateMechanicalKey(mechanicalKey);
                    logMgr.LogBusiness(new LogBusinessSGUFIMigrateEntityMessage(logMgr.GetCurrentUserInformation(),
                        AdapterContext.ImportedData.System.SystemNr, CylinderActionTypes.I, LogBusinessEntityType.HandOut,
                        new LogBusinessCustomEntityIDInformation(
                            new HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, person))));
                }
            }
        }

        /// <summary>
        /// Maps the imported type key: 1 is mechanical, 3 is electronic, 5 is CKey and anything
        /// else is None.
        /// </summary>
        private HandOutKeyType GetKeyType(SGUFISectionHandOuts_1_1 sgufiHandOut)
        {
            switch (sgufiHandOut.TypeKey)
            {
                case 1:
                    return HandOutKeyType.MechanicalKey;
                case 3:
                    return HandOutKeyType.ElectronicKey;
                case 5:
                    return HandOutKeyType.CKey;
                default:
                    return HandOutKeyType.None;
            }
        }
    }
}

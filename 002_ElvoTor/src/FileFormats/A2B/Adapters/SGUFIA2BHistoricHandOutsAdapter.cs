/*
 * Replays historic key handouts from the imported SGUFI data as key status-change events. For each
 * handout header, Save looks for a matching historic details record. If one exists, it cleans the
 * stored return time, emits a handed-out event at the header's real date, and then emits a
 * return-to-original-status event built from the old return date and time. If no details exist, it
 * falls back to the current handouts list and emits only the handed-out event. Keys and persons
 * are resolved through the old-ID lookups in the shared adapter context, and progress and
 * cancellation run on the SaveA2B progress task.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using System;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Turns each imported historic handout header into one or two key status-change events. It
    /// reads from AdapterContext.ImportedData and never creates keys or persons itself.
    /// </summary>
    public class SGUFIA2BHistoricHandOutsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BHistoricHandOutsAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        // Save events imported to the database
        public void Save()
        {
            // Information to import
            int numberOfHistoricHandOuts = AdapterContext.ImportedData.HandOutsHistoricHeaders.Count;

            // We obtain the event actions
            IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();

            // The bar runs from 0 to the header count and starts at 0. Each iteration then reports
            // i + 1, so after the last header it reads count of count. With zero headers the loop
            // body never runs and no events are generated.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numberOfHistoricHandOuts, 0);
            // Headers are processed in list order, and every event goes through the single
            // eventActions instance obtained above.
            for (int i = 0; i < numberOfHistoricHandOuts; i++)
            {
                // Retrieving the current handout
                var currentHandOutHeader = AdapterContext.ImportedData.HandOutsHistoricHeaders[i];

                // The task may be cancelled
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                // We update the progress
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numberOfHistoricHandOuts, (i + 1));

                // We retrieve the details information that should be the same to use the dates and times there
                ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails.SGUFISectionHandOutsHistoricDetails_1_1 correspondingDetails = AdapterContext.ImportedData.HandOutsHistoricDetails.Find(hd => hd.IDHandOut == currentHandOutHeader.IDHandOut);
                // Historic details carry the return date and time, so this branch can close the
                // handout with a second event. The else branch only knows the handout moment.
                if (correspondingDetails != null)
                {
                    //We need to erase color,em and any other not numeric stuff
                    string oldInTime = "";
                    // Both cleaned strings are built character by character into new strings. The
                    // source strings are not changed until the write-back below.
                    string oldOutTime = "";

                    // Every character that is not a digit, a colon or an AM/PM letter is replaced
                    // by a space. The string keeps its length, so each digit stays at its original
                    // position.
                    foreach (char char2 in correspondingDetails.OldInTime)
                    {
                        int numOU;
                        // int.TryParse on a one-character string succeeds only for a digit. The
                        // kept set is therefore the digits, the colon and the uppercase letters A,
                        // P and M. Lowercase "am" or "pm" would become spaces and would no longer
                        // be recognised by the Contains checks further down.
                        if (!int.TryParse(char2.ToString(), out numOU) && char2 != ':' && char2 != 'A' && char2 != 'P' && char2 != 'M')
                        {
                            // Padding with a space instead of dropping the character keeps the
                            // colon positions stable. int.Parse later ignores leading and trailing
                            // spaces around each part.
                            oldInTime += " ";
                        }
                        else
                        {
                            oldInTime += char2.ToString();
                        }
                    }

                    // The return-out time gets the same character filter as the return-in time, so
                    // both stored fields end up in the same cleaned form.
                    foreach (char char2 in correspondingDetails.OldOutTime)
                    {
                        int numOU;
                        // This is the same test as for OldInTime: a digit, a colon, or one of the
                        // uppercase letters A, P or M is kept.
                        if (!int.TryParse(char2.ToString(), out numOU) && char2 != ':' && char2 != 'A' && char2 != 'P' && char2 != 'M')
                        {
                            oldOutTime += " ";
                        }
                        else
                        {
                            oldOutTime += char2.ToString();
                        }
                    }

                    // The cleaned values are written back onto the shared details object. If
                    // another header has the same IDHandOut, it finds the already-cleaned text.
                    // The filter leaves cleaned text unchanged, so running it again does no harm.
                    correspondingDetails.OldInTime = oldInTime;
                    correspondingDetails.OldOutTime = oldOutTime;

                    // A TypeKey of 1 selects the mechanical-key lookup. Every other value,
                    // including 0, goes to the electronic-key lookup.
                    if (correspondingDetails.TypeKey == 1)
                    {
                        // If it is a mechanical key
                        if (AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(correspondingDetails.PIDKey, out MechanicalKey newMechanicalKey))
                        {
                            // If we know the person
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(currentHandOutHeader.IDPerson, out var savedPerson))
                            {
                                // This is the hand-out event: the header's RealDateTime, status
                                // eHandedOut, the new person ID and the header notes. It is
                                // generated before the return event, so the two are emitted in
                                // chronological order.
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey,
                                                                    newMechanicalKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                    (byte)KeyStatus.eHandedOut, savedPerson.ID, currentHandOutHeader.Notes);

                                //Handout
                                string[] timein = correspondingDetails.OldInTime.Split(':');
                                // This converts the 12-hour clock to 24 hours, using the AM/PM
                                // marker that stays in the third colon-separated part. For
                                // example, "02:30:45 PM" splits into "02", "30" and "45 PM"; the
                                // marker is PM and "02" is not "12", so the hour becomes 14. This
                                // needs at least three parts; with fewer, indexing timein[2]
                                // throws and the whole save stops.
                                if (timein[2].Contains("PM"))
                                {
                                    if (timein[0] != "12")//12 PM stay the same
                                    {
                                        // Adding 12 turns PM hours 1 to 11 into 13 to 23. For
                                        // example, "7" becomes "19".
                                        timein[0] = ((int.Parse(timein[0])) + 12).ToString();
                                    }
                                }
                                if (timein[2].Contains("AM"))
                                {
                                    // 12 AM is midnight, so the hour becomes 0. Other AM hours, 1
                                    // to 11, are already correct in 24-hour form.
                                    if (timein[0] == "12")// 12 AM are 0 hours
                                    {
                                        timein[0] = "0";// the other AM are lesser
                                    }
                                }

                                //this is a hack for an acute mess in database times
                                timein[2] = timein[2].Substring(0, 2);
                                // Keeping only the first two characters of the seconds part drops
                                // the AM/PM suffix. For example, "45 PM" becomes "45". The date
                                // comes from OldInDate and the time from the cleaned string,
                                // giving 14:30:45 on that date in the example above. Out-of-range
                                // parts make the DateTime constructor throw.
                                DateTime combinedHh = new DateTime(correspondingDetails.OldInDate.Year, correspondingDetails.OldInDate.Month, correspondingDetails.OldInDate.Day, int.Parse(timein[0]), int.Parse(timein[1]), int.Parse(timein[2]));
                                //Handin
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey,
                                                                    newMechanicalKey.ID, combinedHh, 0,
                                                                    (byte)KeyStatus.eOriginalStatus, 0, "");
                            }
                            else
                            {
                                // If we do not know the person
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey,
                                                                    newMechanicalKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                    (byte)KeyStatus.eHandedOut, 0, currentHandOutHeader.Notes);

                                //Handout
                                string[] timein = correspondingDetails.OldInTime.Split(':');
                                // This is the same conversion as in the known-person branch. Only
                                // the person ID passed to the hand-out event differs: it is 0
                                // here.
                                if (timein[2].Contains("PM"))
                                {
                                    if (timein[0] != "12")//12 PM stay the same
                                    {
                                        timein[0] = ((int.Parse(timein[0])) + 12).ToString();
                                    }
                                }
                                if (timein[2].Contains("AM"))
                                {
                                    if (timein[0] == "12")// 12 AM are 0 hours
                                    {
                                        timein[0] = "0";// the other AM are lesser
                                    }
                                }

                                //this is a hack for an acute mess in database times
                                timein[2] = timein[2].Substring(0, 2);
                                DateTime combinedHh = new DateTime(correspondingDetails.OldInDate.Year, correspondingDetails.OldInDate.Month, correspondingDetails.OldInDate.Day, int.Parse(timein[0]), int.Parse(timein[1]), int.Parse(timein[2]));
                                //Handin
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey,
                                                                    newMechanicalKey.ID, combinedHh, 0,
                                                                    (byte)KeyStatus.eOriginalStatus, 0, "");
                            }
                        }
                    }
                    else
                    {
                        // Electronic keys follow the same pattern as mechanical keys, but use the
                        // electronic-key lookup and EventElementType.ElectronicKey. A key missing
                        // from the lookup produces no events for this header.
                        if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(correspondingDetails.PIDKey, out ElectronicKey newElectronicKey))
                        {
                            // If we know the person
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(currentHandOutHeader.IDPerson, out var savedPerson))
                            {
                                // This is the electronic-key hand-out event with the resolved
                                // person. The return event below uses the converted OldInTime on
                                // OldInDate.
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey,
                                                                    newElectronicKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                    (byte)KeyStatus.eHandedOut, savedPerson.ID, currentHandOutHeader.Notes);

                                //Handout
                                string[] timein = correspondingDetails.OldInTime.Split(':');
                                // This has the same AM/PM rules and worked example as the
                                // mechanical-key branch. "12 PM" keeps hour 12, and "12 AM"
                                // becomes 0.
                                if (timein[2].Contains("PM"))
                                {
                                    if (timein[0] != "12")//12 PM stay the same
                                    {
                                        timein[0] = ((int.Parse(timein[0])) + 12).ToString();
                                    }
                                }
                                if (timein[2].Contains("AM"))
                                {
                                    if (timein[0] == "12")// 12 AM are 0 hours
                                    {
                                        timein[0] = "0";// the other AM are lesser
                                    }
                                }

                                //this is a hack for an acute mess in database times
                                timein[2] = timein[2].Substring(0, 2);
                                DateTime combinedHh = new DateTime(correspondingDetails.OldInDate.Year, correspondingDetails.OldInDate.Month, correspondingDetails.OldInDate.Day, int.Parse(timein[0]), int.Parse(timein[1]), int.Parse(timein[2]));
                                //Handin
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey,
                                                                    newElectronicKey.ID, combinedHh, 0,
                                                                    (byte)KeyStatus.eOriginalStatus, 0, "");
                            }
                            else
                            {
                                // If we do not know the person
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey,
                                                                    newElectronicKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                    (byte)KeyStatus.eHandedOut, 0, currentHandOutHeader.Notes);

                                //Handout
                                string[] timein = correspondingDetails.OldInTime.Split(':');
                                // This repeats the conversion for an electronic key whose person
                                // is not in the lookup, so the hand-out event above uses person 0.
                                if (timein[2].Contains("PM"))
                                {
                                    if (timein[0] != "12")//12 PM stay the same
                                    {
                                        timein[0] = ((int.Parse(timein[0])) + 12).ToString();
                                    }
                                }
                                if (timein[2].Contains("AM"))
                                {
                                    if (timein[0] == "12")// 12 AM are 0 hours
                                    {
                                        timein[0] = "0";// the other AM are lesser
                                    }
                                }

                                //this is a hack for an acute mess in database times
                                timein[2] = timein[2].Substring(0, 2);
                                // Return time for the unknown-person electronic key. A malformed
                                // time throws here, just as in the other branches.
                                DateTime combinedHh = new DateTime(correspondingDetails.OldInDate.Year, correspondingDetails.OldInDate.Month, correspondingDetails.OldInDate.Day, int.Parse(timein[0]), int.Parse(timein[1]), int.Parse(timein[2]));
                                //Handin

                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey,
                                                                    newElectronicKey.ID, combinedHh, 0,
                                                                    (byte)KeyStatus.eOriginalStatus, 0, "");
                            }
                        }
                    }
                }
                else
                {
                    // We retrieve the details information taking it from actual handouts
                    ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts.SGUFISectionHandOuts_1_1 correspondingHandOut = AdapterContext.ImportedData.HandOuts.Find(hd => hd.IDHandOut == currentHandOutHeader.IDHandOut);
                    // This is reached only when no historic details match. If the current handouts
                    // list has no match either, the header produces no event at all.
                    if (correspondingHandOut != null)
                    {
                        // The fallback has no return time, so only the hand-out event is
                        // generated. The key stays handed out in the new data.
                        if (correspondingHandOut.TypeKey == 1)
                        {
                            // If it is a mechanical key
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(correspondingHandOut.PIDKey, out MechanicalKey newMechanicalKey))
                            {
                                // If we know the person
                                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(correspondingHandOut.IDPerson, out var savedPerson))
                                {
                                    // For a mechanical key, the person is looked up by the current
                                    // handout's IDPerson. The date and notes still come from the
                                    // historic header.
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey,
                                                                        newMechanicalKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                        (byte)KeyStatus.eHandedOut, savedPerson.ID, currentHandOutHeader.Notes);
                                }
                                else
                                {
                                    // If we do not know the person
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey,
                                                                        newMechanicalKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                        (byte)KeyStatus.eHandedOut, 0, currentHandOutHeader.Notes);
                                }
                            }
                        }
                        else
                        {
                            // In the fallback electronic-key path, the person is looked up by the
                            // historic header's IDPerson.
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(correspondingHandOut.PIDKey, out ElectronicKey newElectronicKey))
                            {
                                // If we know the person
                                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(currentHandOutHeader.IDPerson, out var savedPerson))
                                {
                                    // Only a hand-out event is generated here. No return event
                                    // follows in this fallback path.
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey,
                                                                        newElectronicKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                        (byte)KeyStatus.eHandedOut, savedPerson.ID, currentHandOutHeader.Notes);
                                }
                                else
                                {
                                    // If we do not know the person
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey,
                                                                        newElectronicKey.ID, currentHandOutHeader.RealDateTime, 0,
                                                                        (byte)KeyStatus.eHandedOut, 0, currentHandOutHeader.Notes);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

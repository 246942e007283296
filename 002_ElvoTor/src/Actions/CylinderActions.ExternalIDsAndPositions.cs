/*
 * Adds maintenance jobs to the cylinder actions for the current locking system, plus two boolean
 * checks on keys and on cylinder list sizes. The external-ID job reads parallel field lists from
 * the system's backwards-storage document and uses each row's first non-empty, unique value to
 * find a cylinder. It then writes that row's reference ID onto the cylinder through the cylinders
 * transceiver. The renumbering job runs two passes over the full cylinder list inside one
 * transaction scope, then resets the group and cylinder services again. Services come from the
 * service locator on every call, and the silent flag suppresses only progress and dialog output.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;
using ElvoTor.Context;
using System;
using System.Collections.Generic;
using System.Data;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using System.Windows;
using ElvoTor.Types.Cylinders;
using System.Linq;
using ElvoTor.DataModel.Lists.CylinderList;
using CsvHelper;
using ElvoTor.Utils.Exceptions;
using ElvoTor.DataModel;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Controls;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Types.Lockchart;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Types.CKeys;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {     
        /// <summary>
        /// Copies reference IDs from the stored document onto cylinders, row by row, by matching a
        /// numeric list size. When silent is false, it closes the progress view and shows the
        /// result, or passes any exception to the progress view.
        /// </summary>
        private void FixCylindersExternalID(bool silent)
        {
            IProgressViewActions viewProgressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            IBackwardsStorageManager storageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            ICylindersTransceiver cylindersTransceiver = ServiceLocator.Current.GetService<ICylindersTransceiver>();
            // Holds every reference ID assigned so far, repeats included, so that a repeated ID
            // can be numbered by how often it has already occurred.
            List<string> alreadyProccessed = new List<string>();
            try
            {
                BackwardsStorageDocument storageDocument = storageManager.GetDocumentInDatabase(ProgramContext.Current.System.CurrentSystem.ID);

                // An XML document is rejected at once: no cylinder is read or changed, and only a
                // non-silent run reports it.
                if (storageDocument.DocumentType == BackwardsStorageDocumentType.XML)
                {
                    if (!silent)
                    {
                        viewProgressActions.CloseViewProgress(ViewProgressTaskIDs.FixingCylinderExternalIDs);
                        MessageDialogManager.ShowInformation(LanguageManager[Enums.MSG_NOI_LOCKINGSYSTEM_NOTMANAGEDDOCS]);
                    }
                    return;
                }

                List<Cylinder> cylinders = cylindersService.GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList();
                
                // These lists are read as parallel columns, so index i in each refers to the same
                // stored row. They start empty, so a column not loaded for the document type (for
                // example systemIds for ELS) stays empty.
                List<string> storeNames = new List<string>();
                List<string> storeLogIds = new List<string>();
                List<string> referenceIds = new List<string>();
                List<string> cylinderTypes = new List<string>();
                List<string> agIds = new List<string>();
                List<string> systemIds = new List<string>();

                // Items come from the document itself when the last document is empty or is XML.
                // Otherwise they come from the last document, and its type decides which reference
                // column is read.
                if (storageDocument.IsLastDocumentEmpty() || 
                    storageDocument.LastDocumentType == BackwardsStorageDocumentType.XML)
                {
                    storeNames = storageDocument.GetItemsField<string>("StoreName");
                    storeLogIds = storageDocument.GetItemsField<string>("StoreLogId");
                    cylinderTypes = storageDocument.GetItemsField<string>("CylinderType");
                    agIds = storageDocument.GetItemsField<string>("AGId");

                    if (storageDocument.DocumentType == BackwardsStorageDocumentType.ELS)
                    {
                        referenceIds = storageDocument.GetItemsField<string>("RefNo");
                    }
                    else if (storageDocument.DocumentType == BackwardsStorageDocumentType.A2B)
                    {
                        referenceIds = storageDocument.GetItemsField<string>("XmlRefId");
                        systemIds = storageDocument.GetItemsField<string>("SystemId");
                    }
                }
                else
                {
                    storeNames = storageDocument.LastGetItemsField<string>("StoreName");
                    storeLogIds = storageDocument.LastGetItemsField<string>("StoreLogId");
                    cylinderTypes = storageDocument.LastGetItemsField<string>("CylinderType");
                    agIds = storageDocument.LastGetItemsField<string>("AGId");


                    if (storageDocument.LastDocumentType == BackwardsStorageDocumentType.ELS)
                    {
                        referenceIds = storageDocument.LastGetItemsField<string>("RefNo");
                    }
                    else if (storageDocument.LastDocumentType == BackwardsStorageDocumentType.A2B)
                    {
                        referenceIds = storageDocument.LastGetItemsField<string>("XmlRefId");
                        systemIds = storageDocument.LastGetItemsField<string>("SystemId");
                    }
                }

                // Each branch that does not continue reassigns this, and Find yields null when no
                // cylinder matches, so a row never reuses an earlier row's match.
                Cylinder cylinderTemp = new Cylinder();
                bool isEEMatching = false;
                // When every store name is empty, rows are matched through store log IDs and
                // cylinder types against EM or _E cylinders. An empty list also gives true here,
                // but the loop then does no work.
                if (storeNames.FindAll(x => x == "").Count == storeNames.Count)
                {
                    isEEMatching = true;
                }

                for (int i = 0; i < storeNames.Count; i++)
                {
                    if (isEEMatching)
                    {
                        // A column value is used only if it is non-empty and occurs once in its
                        // column. Otherwise the next column is tried. For example, with
                        // storeLogIds "5","5","7", rows 0 and 1 fall back to cylinderTypes and row
                        // 2 searches for 7.
                        if (storeLogIds[i] == "" || storeLogIds.Where(x => x == storeLogIds[i]).Count() > 1)
                        {
                            if (cylinderTypes[i] == "" || cylinderTypes.Where(x => x == cylinderTypes[i]).Count() > 1)
                            {
                                continue;
                            }
                            else
                            {
                                // Takes the first EM or _E cylinder whose side A or side B current
                                // AGId size equals the parsed number and does not exceed that
                                // side's AGId maximum. Non-numeric text makes int.Parse throw,
                                // which ends the whole run in the catch below.
                                cylinderTemp = cylinders.Find(c =>
                                    (c.Type == CylinderType.EM || c.Type == CylinderType._E)
                                    && ((c.ListSizesA.AGIdCurrentSize == int.Parse(cylinderTypes[i]) && c.ListSizesA.AGIdCurrentSize <= c.ListSizesA.AGIdMaxSize)
                                        || (c.ListSizesB.AGIdCurrentSize == int.Parse(cylinderTypes[i]) && c.ListSizesB.AGIdCurrentSize <= c.ListSizesB.AGIdMaxSize)));
                            }
                        }
                        else
                        {
                            // Same search as above, but on the CKAGId sizes with the store log ID
                            // as the number.
                            cylinderTemp = cylinders.Find(c =>
                                (c.Type == CylinderType.EM || c.Type == CylinderType._E)
                                && ((c.ListSizesA.CKAGIdCurrentSize == int.Parse(storeLogIds[i]) && c.ListSizesA.CKAGIdCurrentSize <= c.ListSizesA.CKAGIdMaxSize)
                                    || (c.ListSizesB.CKAGIdCurrentSize == int.Parse(storeLogIds[i]) && c.ListSizesB.CKAGIdCurrentSize <= c.ListSizesB.CKAGIdMaxSize)));
                        }
                    }
                    else
                    {
                        // Rows with store names use the fallback order store name, cylinder type,
                        // AG ID, and search only ME or _E cylinders. A row with none of these
                        // usable is skipped.
                        if (storeNames[i] == "" || storeNames.Where(x => x == storeNames[i]).Count() > 1)
                        {
                            if (cylinderTypes[i] == "" || cylinderTypes.Where(x => x == cylinderTypes[i]).Count() > 1)
                            {
                                if (agIds[i] == "" || agIds.Where(x => x == agIds[i]).Count() > 1)
                                {
                                    continue;
                                }
                                else
                                {
                                    cylinderTemp = cylinders.Find(c =>
                                        (c.Type == CylinderType.ME|| c.Type == CylinderType._E)
                                        && ((c.ListSizesA.AGIdCurrentSize == int.Parse(agIds[i]) && c.ListSizesA.AGIdCurrentSize <= c.ListSizesA.AGIdMaxSize)
                                            || (c.ListSizesB.AGIdCurrentSize == int.Parse(agIds[i]) && c.ListSizesB.AGIdCurrentSize <= c.ListSizesB.AGIdMaxSize)));
                                }
                            }
                            else
                            {
                                cylinderTemp = cylinders.Find(c =>
                                    (c.Type == CylinderType.ME || c.Type == CylinderType._E)
                                    && ((c.ListSizesA.AGIdCurrentSize == int.Parse(cylinderTypes[i]) && c.ListSizesA.AGIdCurrentSize <= c.ListSizesA.AGIdMaxSize)
                                        || (c.ListSizesB.AGIdCurrentSize == int.Parse(cylinderTypes[i]) && c.ListSizesB.AGIdCurrentSize <= c.ListSizesB.AGIdMaxSize)));
                            }
                        }
                        else
                        {
                            // A unique store name is compared against the current LOUK size of
                            // side A or side B, which must stay within that side's LOUK maximum.
                            cylinderTemp = cylinders.Find(c =>
                                (c.Type == CylinderType.ME || c.Type == CylinderType._E)
                                && ((c.ListSizesA.LOUKCurrentSize == int.Parse(storeNames[i]) && c.ListSizesA.LOUKCurrentSize <= c.ListSizesA.LOUKMaxSize)
                                    || (c.ListSizesB.LOUKCurrentSize == int.Parse(storeNames[i]) && c.ListSizesB.LOUKCurrentSize <= c.ListSizesB.LOUKMaxSize)));
                        }
                    }
                        
                    if (cylinderTemp != null)
                    {                        
                        // The ID is added before counting, so the count below includes the current
                        // row.
                        alreadyProccessed.Add(referenceIds[i]);
                        // With usable system IDs, a repeated reference ID gets a zero-based
                        // suffix. For example, "R7" matched twice gives "R7-0" and then "R7-1". A
                        // null entry or the literal text "System.Object" counts as no system ID.
                        if (systemIds.Count > 0 && systemIds[i] != null && !systemIds[i].Equals("System.Object"))
                        {
                            cylinderTemp.IDExternal = referenceIds[i] + "-" + (alreadyProccessed.FindAll(x => x == referenceIds[i]).Count - 1);
                        }
                        else
                        {
                            cylinderTemp.IDExternal = referenceIds[i];
                        }


                        // A cylinder found by several rows is updated each time, so the last
                        // matching row's ID is the one left on it.
                        cylindersTransceiver.UpdateCylinderExternalID(cylinderTemp);
                    }                    
                }

                if (!silent)
                {
                    viewProgressActions.CloseViewProgress(ViewProgressTaskIDs.FixingCylinderExternalIDs);
                    MessageDialogManager.ShowInformation(LanguageManager[Enums.MSG_FIXING_CYLINDER_EXTERNAL_IDS_DONE]);
                }
            }
            catch (Exception e)
            {
                // Any failure, parse errors included, is logged; the progress view receives it
                // only in a non-silent run.
                LogManager.LogException(e);
                if (!silent)
                {
                    viewProgressActions.ThrowProgressException(ViewProgressTaskIDs.FixingCylinderExternalIDs, e);
                }
            }
        }

        /// <summary>
        /// Entry point for renumbering; all of the work is done in RemakePositionsAux.
        /// </summary>
        private void RemakePositions()
        {
            RemakePositionsAux();
        }


        /// <summary>
        /// Returns whether the key may be used on the cylinder's given side. A master key always
        /// passes, and any other key fails only when the current access table marks that cylinder
        /// index and side as CKeyOFF.
        /// </summary>
        private bool CheckRelevantKeyForAccesses(CKey cKey, Cylinder cylinder, LockchartAccessSide side, bool silent)
        {          
            if (cKey.Type == CKeyType.Master)
            {
                return true;
            }

            if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == AccessType.CKeyOFF)
            {
                if (!silent)
                {
                    // The refusal message is shown only when not silent, but false is returned
                    // either way.
                    MessageDialogManager.ShowInformation(LanguageManager[Enums.MSG_CKEY_RELEVANT_KEY_NOT_OK]);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks list sizes between two cylinders and returns false at the first limit exceeded.
        /// Types outside the cases handled below pass without any check.
        /// </summary>
        private bool AreCylinderSizesCompatible(Cylinder cylinderA, Cylinder cylinderB)
        {
            // For EE, both sides are checked: A's LOAK current size against B's LOAK maximum on
            // the same side, and A's LOUK current size against A's own LOUK maximum.
            if (cylinderA.Type == CylinderType.EE)
            {
                
                if (cylinderA.ListSizesA.LOAKCurrentSize > cylinderB.ListSizesA.LOAKMaxSize 
                    || cylinderA.ListSizesA.LOUKCurrentSize > cylinderA.ListSizesA.LOUKMaxSize)
                {
                    return false;
                }

                if (cylinderA.ListSizesB.LOAKCurrentSize > cylinderB.ListSizesB.LOAKMaxSize
                    || cylinderA.ListSizesB.LOUKCurrentSize > cylinderA.ListSizesB.LOUKMaxSize)
                {
                    return false;
                }

            }
            else
            {
                switch (cylinderA.Type)
                {
                    case CylinderType.EM:
                    case CylinderType.E_:
                        // If B is also EM or E_, side A is compared with side A. Otherwise A's
                        // side A LOAK is compared with B's side B maximum, and A's LOUK with A's
                        // own side B maximum. For example, A side A LOAK 12 against a B maximum of
                        // 10 returns false.
                        if (cylinderB.Type == CylinderType.EM || cylinderB.Type == CylinderType.E_)
                        {
                            if (cylinderA.ListSizesA.LOAKCurrentSize > cylinderB.ListSizesA.LOAKMaxSize || cylinderA.ListSizesA.LOUKCurrentSize > cylinderA.ListSizesA.LOUKMaxSize)
                            {
                                return false;
                            }
                        } 
                        else
                        {
                            if (cylinderA.ListSizesA.LOAKCurrentSize > cylinderB.ListSizesB.LOAKMaxSize || cylinderA.ListSizesA.LOUKCurrentSize > cylinderA.ListSizesB.LOUKMaxSize)
                            {
                                return false;
                            }
                        }


                        break;
                    case CylinderType.ME:
                    case CylinderType._E:
                        // This mirrors the case above from side B. B of type _E or ME is compared
                        // side B to side B, and any other B type is compared against side A.
                        if (cylinderB.Type == CylinderType._E || cylinderB.Type == CylinderType.ME)
                        {
                            if (cylinderA.ListSizesB.LOAKCurrentSize > cylinderB.ListSizesB.LOAKMaxSize || cylinderA.ListSizesB.LOUKCurrentSize > cylinderA.ListSizesB.LOUKMaxSize)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (cylinderA.ListSizesB.LOAKCurrentSize > cylinderB.ListSizesA.LOAKMaxSize || cylinderA.ListSizesB.LOUKCurrentSize > cylinderA.ListSizesA.LOUKMaxSize)
                            {
                                return false;
                            }
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Rewrites positions so that groups and cylinders run 1, 2, 3… in list order. Each group
        /// is followed directly by its member cylinders in their previous order. Both passes share
        /// one transaction scope, and the success message appears only if nothing throws.
        /// </summary>
        private void RemakePositionsAux()
        {
            IProgressViewActions viewProgressActions = ServiceLocator.Current.GetService<IProgressViewActions>();          
            try
            {
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    List<CylinderListItemAdapter> listWithNoSpaces = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                    // The first pass moves every group and cylinder to 1000000 + i in list order.
                    // This keeps their relative order while moving them into a range far above the
                    // numbers the second pass writes.
                    int i = 1;
                    foreach (var item in listWithNoSpaces)
                    {
                        if (item is CylinderListItemCylinderGroupAdapter)
                        {
                            CylinderGroup cylinderGroup = (item as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                            cylinderGroup.Position = 1000000 + i;
                            ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().UpdateCylinderGroup(cylinderGroup);
                            i = i + 1;
                        }
                        else if (item is CylinderListItemCylinderGroupedAdapter)
                        {
                            Cylinder cylinder = (item as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder;
                            cylinder.Position = 1000000 + i;
                            ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                            i = i + 1;
                        }
                        else
                        {
                            // Any item that is neither a group nor a grouped cylinder is cast here
                            // as a loose cylinder.
                            Cylinder cylinder = (item as CylinderListItemCylinderAdapter).UnderlyingCylinder;
                            cylinder.Position = 1000000 + i;
                            ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                            i = i + 1;
                        }
                    }

                    //Reset position to have no gaps
                    cylinderGroupsService.Reset(ProgramContext.Current.System.CurrentSystem.ID, false);
                    cylindersService.Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

                    // The list is read again so that the second pass sees the order produced by
                    // the first pass and the resets.
                    List<CylinderListItemAdapter> list = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                    i = 1;
                    foreach (var item in list)
                    {
                        if (item is CylinderListItemCylinderGroupAdapter)
                        {
                            CylinderGroup cylinderGroup = (item as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;

                            // Members are ordered by their current position, which after the first
                            // pass keeps their earlier order within the group.
                            List<Cylinder> cylinders = cylindersService.GetCylindersByCylinderGroup(cylinderGroup).OrderBy(x => x.Position).ToList();
 
                            cylinderGroup.Position = i;
                            // The group's quantity is recounted from the cylinders actually found
                            // for it.
                            cylinderGroup.CylinderQty = cylinders.Count;

                            ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().UpdateCylinderGroup(cylinderGroup);
                            i = i + 1;

                            // Members take the numbers right after their group. For example, a
                            // group with two cylinders followed by a loose cylinder gives group 1,
                            // members 2 and 3, and the loose cylinder 4.
                            for (int j = 0; j < cylinders.Count; j++)
                            {
                                Cylinder cylinder = cylinders[j];
                                cylinder.Position = i;
                                ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                                i = i + 1;
                            }
                        }
                        else if (item is CylinderListItemCylinderAdapter)
                        {
                            Cylinder cylinder = (item as CylinderListItemCylinderAdapter).UnderlyingCylinder;
                            cylinder.Position = i;
                            // Only a cylinder with no group is written and advances i, since
                            // members were already numbered under their group.
                            if (cylinder.IDCylinderGroup == 0)
                            {
                                ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                                i = i + 1;
                            }
                        }
                    }

                    // Complete is reached only when both passes finish; an exception skips it
                    // before the using block disposes the scope.
                    scope?.Complete();
                }

                // The services are reset again after the scope, so they reflect the positions
                // written inside it.
                cylinderGroupsService.Reset(ProgramContext.Current.System.CurrentSystem.ID, false);
                cylindersService.Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

                viewProgressActions.CloseViewProgress(ViewProgressTaskIDs.RemakingCylinderPositions);
                MessageDialogManager.ShowInformation(LanguageManager[Enums.MSG_REMAKING_CYLINDER_POSITIONS_DONE]);
            }
            catch (Exception e)
            {
                // Failures in either pass or in the resets are logged and passed to the
                // renumbering progress view, and no success message is shown.
                LogManager.LogException(e);
                viewProgressActions.ThrowProgressException(ViewProgressTaskIDs.RemakingCylinderPositions, e);
            }
        }
    }
}

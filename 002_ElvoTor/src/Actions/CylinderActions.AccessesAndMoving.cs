/*
 * Gathers, for one cylinder, the electronic and mechanical keys whose access records let them open
 * it. It also drives the access-key report and the copy-authorizations dialog, and reorders
 * cylinders in the system's list. Dialogs return results through ParameterManager: a method adds a
 * setup parameter, shows a modal view, and treats a missing result parameter as a cancel. The two
 * move methods change a Position value that plain cylinders, group headers and group members
 * share. Each swap first parks the moving cylinder a million slots lower, then shifts the
 * neighbour, then drops the cylinder into the freed slot.
 */
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Scans every key in the cylinder's system rather than querying by cylinder. Each key's
        /// access record is read at cylinder.AccessesIndex, and a key is added only when that entry
        /// is non-empty and the verdict is not No. Electronic keys are added first, then mechanical
        /// keys.
        /// </summary>
        public ObservableCollection<KeyPersonAccessItem> GetKeyAccesses(Cylinder cylinder)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            LockchartAccessesUtils lockchartAccessUtils = new LockchartAccessesUtils();
            PersonUtils personUtils = new PersonUtils();
            // Created before the try so the catch block can return whatever was collected before a
            // failure instead of null.
            ObservableCollection<KeyPersonAccessItem> registry = new ObservableCollection<KeyPersonAccessItem>();

            try
            {

                // Electronic keys
                ObservableCollection<ElectronicKey> electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(cylinder.IDSystem);
                for (int i = 0; i < electronicKeys.Count; i++)
                {
                    ElectronicKey electronicKey = electronicKeys[i];
                    // Electronic keys look up the access record under their own key ID; a key with
                    // no record is skipped.
                    Accesses ek = accessesService.GetAccessesByID(electronicKey.IDSystem, Types.Accesses.AccessesKeyType.ElectronicKey, electronicKey.ID);
                    if (ek != null)
                    {
                        // The cylinder's AccessesIndex selects this cylinder's entry within the
                        // key's access record.
                        AccessTypes at = ek.GetAccess(cylinder.AccessesIndex);
                        if (!at.IsEmpty())
                        {
                            Types.Accesses.CanKeyOpenCylinderType result = lockchartAccessUtils.CanElectronicKeyOpenCylinder(cylinder, at);
                            Types.Cylinders.CylinderSide side = Types.Cylinders.CylinderSide.None;
                            // Maps the open verdict to a display side. Yes maps to None because
                            // the verdict names no particular side. No also leaves side at None,
                            // but that verdict is dropped by the check below.
                            switch (result)
                            {
                                case Types.Accesses.CanKeyOpenCylinderType.Yes:
                                    side = Types.Cylinders.CylinderSide.None;
                                    break;
                                case Types.Accesses.CanKeyOpenCylinderType.Both:
                                    side = Types.Cylinders.CylinderSide.Both;
                                    break;
                                case Types.Accesses.CanKeyOpenCylinderType.ASide:
                                    side = Types.Cylinders.CylinderSide.ASide;
                                    break;
                                case Types.Accesses.CanKeyOpenCylinderType.BSide:
                                    side = Types.Cylinders.CylinderSide.BSide;
                                    break;
                            }

                            if (result != Types.Accesses.CanKeyOpenCylinderType.No)
                            {
                                KeyPersonAccessItem newKeyAccess = new KeyPersonAccessItem();
                                newKeyAccess.IDKey = electronicKey.ID;
                                newKeyAccess.KeyMark = electronicKey.Marking;
                                newKeyAccess.KeyName = electronicKey.Name;
                                newKeyAccess.Status = electronicKey.Status;
                                newKeyAccess.ItemType = DataModel.Lists.KeyList.KeyListItemType.ElectronicKey;
                                // A key without a holder leaves KeyHolderName unset. For a holder
                                // whose status is anything but Active, the full name is
                                // overwritten with the localized inactive label, so the former
                                // holder's name is not shown.
                                if (electronicKey.KeyHolder != null)
                                {
                                    newKeyAccess.KeyHolderName = personUtils.GetPersonCompleteName(electronicKey.KeyHolder);
                                    if (electronicKey.KeyHolder.Status != DataModel.SubModel.Person.PersonStatus.Active)
                                    {
                                        newKeyAccess.KeyHolderName = LanguageManager["Inativo"];
                                    }
                                }
                                newKeyAccess.Side = side;
                                registry.Add(newKeyAccess);
                            }
                        }
                    }

                }


                // Mechanical keys
                ObservableCollection<MechanicalKey> mechanicalKeys = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysBySystem(cylinder.IDSystem);
                for (int i = 0; i < mechanicalKeys.Count; i++)
                {
                    MechanicalKey mechanicalKey = mechanicalKeys[i];
                    // Mechanical keys read the access record of their IDKeyLine, not of the key
                    // itself, so keys sharing an IDKeyLine get the same verdict for this cylinder.
                    Accesses ek = accessesService.GetAccessesByID(mechanicalKey.IDSystem, Types.Accesses.AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);
                    if (ek != null)
                    {
                        AccessTypes at = ek.GetAccess(cylinder.AccessesIndex);
                        if (!at.IsEmpty())
                        {
                            // From here the loop mirrors the electronic-key loop; only the verdict
                            // call, the record lookup and the item type differ.
                            Types.Accesses.CanKeyOpenCylinderType result = lockchartAccessUtils.CanMechanicalKeyOpenCylinder(cylinder, at);
                            Types.Cylinders.CylinderSide side = Types.Cylinders.CylinderSide.None;
                            switch (result)
                            {
                                case Types.Accesses.CanKeyOpenCylinderType.Yes:
                                    side = Types.Cylinders.CylinderSide.None;
                                    break;
                                case Types.Accesses.CanKeyOpenCylinderType.Both:
                                    side = Types.Cylinders.CylinderSide.Both;
                                    break;
                                case Types.Accesses.CanKeyOpenCylinderType.ASide:
                                    side = Types.Cylinders.CylinderSide.ASide;
                                    break;
                                case Types.Accesses.CanKeyOpenCylinderType.BSide:
                                    side = Types.Cylinders.CylinderSide.BSide;
                                    break;
                            }

                            if (result != Types.Accesses.CanKeyOpenCylinderType.No)
                            {
                                KeyPersonAccessItem newKeyAccess = new KeyPersonAccessItem();
                                newKeyAccess.IDKey = mechanicalKey.ID;
                                newKeyAccess.KeyMark = mechanicalKey.Marking;
                                newKeyAccess.KeyName = mechanicalKey.Name;
                                newKeyAccess.Status = mechanicalKey.Status;
                                newKeyAccess.ItemType = DataModel.Lists.KeyList.KeyListItemType.MechanicalKey;
                                if (mechanicalKey.KeyHolder != null)
                                {
                                    newKeyAccess.KeyHolderName = personUtils.GetPersonCompleteName(mechanicalKey.KeyHolder);
                                    if (mechanicalKey.KeyHolder.Status != DataModel.SubModel.Person.PersonStatus.Active)
                                    {
                                        newKeyAccess.KeyHolderName = LanguageManager["Inativo"];
                                    }
                                }
                                newKeyAccess.Side = side;
                                registry.Add(newKeyAccess);
                            }
                        }
                    }

                }

                return registry;

            }
            catch (Exception ex)
            {
                // A failure in either loop lands here. The user sees one error, the exception is
                // logged, and the partial list is returned, so callers get the keys found up to
                // that point.
                MessageDialogManager.ShowError(LanguageManager["Ocorreu um problema ao carregar os acessos do cilindro"]);
                LogManager.LogException(ex);
                return registry;
            }
        }

        /// <summary>
        /// A single cylinder skips the options dialog and passes true for all four side and
        /// mechanical flags. For other cylinders the dialog hands back its choices as a
        /// ReportOptionsParameter. If that parameter is missing afterwards, the user cancelled and
        /// no report is generated.
        /// </summary>
        public void ShowCylinderAccessKeyListReport(Cylinder cylinder)
        {
            if (!new CylinderUtils().IsSingle(cylinder))
            {
                ParameterManager.AddParameter(new SetupReportOptionsParameter(cylinder));
                ViewManager.ShowViewDialog<ViewSelectReportOptions>("Selecionar opções do relatório");
                if (!ParameterManager.ExistsParameter<ReportOptionsParameter>())
                {
                    return;
                }
                ReportOptionsParameter p = ParameterManager.GetParameter<ReportOptionsParameter>();
                ReportManager.GenerateCylinderAccessKeyListReport(GetCylindersWithAccessesByKey(cylinder, p.ASideChecked, p.ASideMechanicalChecked, p.BSideChecked, p.BSideMechanicalChecked), cylinder);
            }
            else
            {
                ReportManager.GenerateCylinderAccessKeyListReport(GetCylindersWithAccessesByKey(cylinder, true, true, true, true), cylinder);
            }
        }

        /// <summary>
        /// Copies authorizations from a cylinder picked in a dialog onto this one. The
        /// authenticated key must pass CheckRelevantKeyForAccesses on side A or on side B; failing
        /// both ends with an informational message and no dialog.
        /// </summary>
        public void CopyCylinderAuthorizations(Cylinder cylinder)
        {
            if (
              !CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, Types.Lockchart.LockchartAccessSide.A, true) &&
              !CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, Types.Lockchart.LockchartAccessSide.B, true)
            )
            {
                MessageDialogManager.ShowInformation(LanguageManager["A chave atual não pode abrir este cilindro portanto não é possível copiar os acessos"]);
                return;
            }

            // The setup parameter tells the selection view which cylinder is the target. The
            // chosen source comes back as CylinderCopyAuthorizationSelectedParameter, and its
            // absence means the user cancelled.
            ParameterManager.AddParameter(new CylinderCopyAuthorizationSetupParameter(cylinder));
            ViewSelectCylinderCopyAuthorizationList ss = ViewManager.ShowViewDialog<ViewSelectCylinderCopyAuthorizationList>("Selecione o cilindro que deseja copiar");
            if (!ParameterManager.ExistsParameter<CylinderCopyAuthorizationSelectedParameter>())
            {
                return;
            }

            CylinderCopyAuthorizationSelectedParameter param = ParameterManager.GetParameter<CylinderCopyAuthorizationSelectedParameter>();
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            try
            {
                LogManager.LogTechnical("Copiando os acessos do cilindro...");

                // The copy runs as the progress view's task, with the selected cylinder as the
                // source and the current cylinder as the destination.
                progressViewActions.ShowProgressView(
                    UIModel.ViewProgressTasks.ViewProgressTaskIDs.CopyCylinderAuthorizations,
                    LanguageManager["Copiando..."],
                    false,
                    LanguageManager["Os acessos do cilindro foram copiados com sucesso!"],
                    () =>
                    {
                        CopyCylinderAuthorizationsInternally(param.SelectedCylinder, cylinder);
                    },
                    true
                );

                LogManager.LogTechnical("Acessos do cilindro copiado com sucesso!");
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // A TargetInvocationException only wraps the failure, so its inner exception is
                // logged to keep the real cause.
                LogManager.LogException(ex.InnerException);
                LogManager.LogTechnical("Não foi possível copiar os acessos do cilindro...");
                MessageDialogManager.ShowError(LanguageManager["Ocorreu um problema ao copiar os acessos do cilindro"]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                LogManager.LogTechnical("Não foi possível copiar os acessos do cilindro...");
                MessageDialogManager.ShowError(LanguageManager["Ocorreu um problema ao copiar os acessos do cilindro, os parâmetros de acesso do cilindro não foram alterados"]);
            }
        }

        /// <summary>
        /// Moves a cylinder one step down the list, in one of three cases. A cylinder inside a
        /// group swaps with the next cylinder by position. A loose cylinder followed by another
        /// loose cylinder swaps with it. A loose cylinder followed by a group jumps past the whole
        /// group. When showAll is false, passing a Lost or Broken neighbour repeats the move, and
        /// each repeat reloads all lists from the services.
        /// </summary>
        public void MoveCylinderDown(CylinderListItemAdapter cylinderAdapter, bool showAll)
        {
            LogManager.LogTechnical("Movendo o cilindro para baixo...");


            ICylindersService cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            using (DatabaseManager.GenerateTransactionScope())
            {
                // Get all cylinder list
                List<Cylinder> all = cylinderService.GetCylindersBySystem(cylinderAdapter.IDSystem).OrderBy(c => c.Position).ToList();
                Cylinder cylinder = cylinderService.GetCylinderByID(cylinderAdapter.IDSystem, cylinderAdapter.ID.ID);
                // Display list for the system, in which group items sit between cylinders; it
                // shows what directly follows the cylinder on screen.
                List<CylinderListItemAdapter> adapters = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(cylinderAdapter.IDSystem);

                // An IDCylinderGroup of 0 marks a loose cylinder; anything else means the cylinder
                // moves only among its group's members.
                if (cylinder.IDCylinderGroup != 0)
                {
                    LogManager.LogTechnical("O cilindro está em um grupo de cilindros...");

                    // Here are we are moving the cylinder in a cylinder group
                    Cylinder nextCylinder = all[all.IndexOf(cylinder) + 1];
                    // The group is read only for the bound in the repeat check below.
                    CylinderGroup cylinderGroup = cylinderGroupsService.GetCylinderGroupByID(cylinder.IDSystem, cylinder.IDCylinderGroup);

                    // Worked example: the cylinder is at 7 and the next one at 8. The cylinder is
                    // parked at -999993, the neighbour moves to 7, and the cylinder takes 8.
                    // Parking first keeps any two rows from sharing a position between updates.
                    cylinder.Position -= 1000000;
                    cylinderService.UpdateCylinder(cylinder);
                    nextCylinder.Position -= 1; cylinderService.UpdateCylinder(nextCylinder);
                    cylinder.Position = nextCylinder.Position + 1;
                    cylinderService.UpdateCylinder(cylinder);

                    if (!showAll)
                    {
                        // The move repeats only while the cylinder is short of the group's last
                        // slot, group Position plus CylinderQty. The neighbour just passed must
                        // also be Lost or Broken, the statuses that are stepped over when showAll
                        // is false.
                        if (cylinder.Position < (cylinderGroup.Position + cylinderGroup.CylinderQty) && (nextCylinder.Status == Types.Cylinders.CylinderStatus.Lost || nextCylinder.Status == Types.Cylinders.CylinderStatus.Broken))
                        {
                            // The same adapter is passed again, so the cylinder is re-read with
                            // its new position and moved one more step.
                            MoveCylinderDown(cylinderAdapter, showAll);
                        }
                    }
                }
                else
                {
                    // The cylinder is treated as a simple swap only when the next item is not a
                    // group and the next cylinder is not in a group. Otherwise the next block is a whole
                    // cylinder group.
                    if (
                        adapters[adapters.FindIndex(c => c.ID.CompareTo(cylinderAdapter.ID) == 0) + 1].Type != CylinderListItemTypeType.G &&
                        all[all.IndexOf(cylinder) + 1].IDCylinderGroup == 0
                    )
                    {
                        // Here we are moving a normal cylinder down
                        LogManager.LogTechnical("O cilindro não está em um grupo de cilindros...");

                        // The next display item is already known not to be a group, so it is read
                        // as a cylinder adapter to get the neighbouring cylinder.
                        Cylinder downCylinderAdapter = (adapters[adapters.FindIndex(c => c.ID.CompareTo(cylinderAdapter.ID) == 0) + 1] as CylinderListItemCylinderAdapter).UnderlyingCylinder;

                        // Same park, shift and place sequence as in the grouped case, using the
                        // display neighbour.
                        cylinder.Position -= 1000000;
                        cylinderService.UpdateCylinder(cylinder);
                        downCylinderAdapter.Position -= 1; cylinderService.UpdateCylinder(downCylinderAdapter);
                        cylinder.Position = downCylinderAdapter.Position + 1;
                        cylinderService.UpdateCylinder(cylinder);

                        if(!showAll)
                        {
                            // adapters.Count, the number of display items, serves as the upper
                            // bound for repeating the move.
                            if(cylinder.Position < adapters.Count && (downCylinderAdapter.Status == Types.Cylinders.CylinderStatus.Lost || downCylinderAdapter.Status == Types.Cylinders.CylinderStatus.Broken))
                            {
                                MoveCylinderDown(cylinderAdapter, showAll);
                            }
                        }
                    }
                    else
                    {
                        // Here are we are moving the cylinder from a normal cylinder position to a grupo of cylinders
                        LogManager.LogTechnical("Estamos movendo o cilindro de um grupo de cilindros para baixo...");
                        // In this branch the item after the cylinder is expected to be a group
                        // adapter.
                        CylinderGroup nextCylinderGroup = (adapters[adapters.FindIndex(c => c.ID.CompareTo(cylinderAdapter.ID) == 0) + 1] as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;

                        // Worked example: the cylinder is at 5, and a group header is at 6 with
                        // CylinderQty 3 and members at 7, 8 and 9. After the cylinder is parked,
                        // the header moves to 5 and the members to 6, 7 and 8. The cylinder lands
                        // at 5 + 3 + 1 = 9, just past the group.
                        cylinder.Position -= 1000000;
                        cylinderService.UpdateCylinder(cylinder);
                        List<Cylinder> listCylinderGroup = cylinderService.GetCylindersByCylinderGroup(nextCylinderGroup).OrderBy(c => c.Position).ToList();
                        nextCylinderGroup.Position -= 1;
                        cylinderGroupsService.UpdateCylinderGroup(nextCylinderGroup);

                        // Members are shifted in ascending order, so each one moves into the slot
                        // the previous one has just left.
                        foreach (var c in listCylinderGroup)
                        {
                            c.Position -= 1;
                            cylinderService.UpdateCylinder(c);
                        }

                        // Uses the group's already decremented Position, so the result is the slot
                        // the last member vacated.
                        cylinder.Position = nextCylinderGroup.Position + nextCylinderGroup.CylinderQty + 1;
                        cylinderService.UpdateCylinder(cylinder);
                    }
                }


                LogManager.LogTechnical("Cilindro movido para baixo com sucesso!");
            }

        }

        /// <summary>
        /// Mirrors MoveCylinderDown with neighbours taken at index minus one and shifts of plus
        /// one. The repeat bound is the group's first member slot, group Position + 1, inside a
        /// group, or position 1 for loose cylinders. Jumping over a group never repeats.
        /// </summary>
        public void MoveCylinderUp(CylinderListItemAdapter cylinderAdapter, bool showAll)
        {
            LogManager.LogTechnical("Movendo o cilindro para cima...");

            ICylindersService cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            using (DatabaseManager.GenerateTransactionScope())
            {
                // Get all cylinder list
                List<Cylinder> all = cylinderService.GetCylindersBySystem(cylinderAdapter.IDSystem).OrderBy(c => c.Position).ToList();
                Cylinder cylinder = cylinderService.GetCylinderByID(cylinderAdapter.IDSystem, cylinderAdapter.ID.ID);
                List<CylinderListItemAdapter> adapters = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(cylinderAdapter.IDSystem);

                if (cylinder.IDCylinderGroup != 0)
                {
                    LogManager.LogTechnical("O cilindro está em um grupo de cilindros...");

                    // Here are we are moving the cylinder in a cylinder group
                    Cylinder nextCylinder = all[all.IndexOf(cylinder) - 1];
                    CylinderGroup cylinderGroup = cylinderGroupsService.GetCylinderGroupByID(cylinder.IDSystem, cylinder.IDCylinderGroup);

                    // Worked example: the cylinder is at 8 and the previous one at 7. The cylinder
                    // is parked at -999992, the neighbour moves to 8, and the cylinder takes 7.
                    cylinder.Position -= 1000000;
                    cylinderService.UpdateCylinder(cylinder);
                    nextCylinder.Position += 1; cylinderService.UpdateCylinder(nextCylinder);
                    cylinder.Position = nextCylinder.Position - 1;
                    cylinderService.UpdateCylinder(cylinder);

                    if (!showAll)
                    {
                        // Group Position + 1 is the first member slot, so the repeat stops once
                        // the cylinder reaches the top of its group.
                        if (cylinder.Position > (cylinderGroup.Position + 1) && (nextCylinder.Status == Types.Cylinders.CylinderStatus.Lost || nextCylinder.Status == Types.Cylinders.CylinderStatus.Broken))
                        {
                            MoveCylinderUp(cylinderAdapter, showAll);
                        }
                    }
                }
                else
                {
                    if (
                        adapters[adapters.FindIndex(c => c.ID.CompareTo(cylinderAdapter.ID) == 0) - 1].Type != CylinderListItemTypeType.G &&
                        all[all.IndexOf(cylinder) - 1].IDCylinderGroup == 0
                    )
                    {
                        // Here we are moving a normal cylinder up
                        LogManager.LogTechnical("O cilindro não está em um grupo de cilindros...");

                        Cylinder downCylinderAdapter = (adapters[adapters.FindIndex(c => c.ID.CompareTo(cylinderAdapter.ID) == 0) - 1] as CylinderListItemCylinderAdapter).UnderlyingCylinder;

                        cylinder.Position -= 1000000;
                        cylinderService.UpdateCylinder(cylinder);
                        downCylinderAdapter.Position += 1; cylinderService.UpdateCylinder(downCylinderAdapter);
                        cylinder.Position = downCylinderAdapter.Position - 1;
                        cylinderService.UpdateCylinder(cylinder);

                        if (!showAll)
                        {
                            // A position above 1 means there is still room to step past another
                            // Lost or Broken cylinder toward the top.
                            if (cylinder.Position > 1 && (downCylinderAdapter.Status == Types.Cylinders.CylinderStatus.Lost || downCylinderAdapter.Status == Types.Cylinders.CylinderStatus.Broken))
                            {
                                MoveCylinderUp(cylinderAdapter, showAll);
                            }
                        }
                    }
                    else
                    {
                        // Here are we are moving the cylinder from a normal cylinder position to a grupo of cylinders
                        LogManager.LogTechnical("Estamos movendo o cilindro de um grupo de cilindros para baixo...");

                        // The cylinder is parked before the group search below, which is why the
                        // match adds 1000000 back to recover its original position.
                        cylinder.Position -= 1000000;
                        cylinderService.UpdateCylinder(cylinder);
                        
                        // Find the target cylinder group, this is the cylinder group that is immediately up from the cylinder we are moving...
                        CylinderGroup nextCylinderGroup = null;
                        // The group directly above is found by its extent: header Position plus
                        // CylinderQty plus 1 is the slot just after its last member. Example: a
                        // group at 6 with 3 members ends at 9, so it matches a cylinder originally
                        // at 10.
                        foreach(var l in adapters)
                        {
                            if(l is CylinderListItemCylinderGroupAdapter)
                            {
                                CylinderGroup a = (l as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                                if (a.Position + a.CylinderQty + 1 == cylinder.Position + 1000000)
                                {
                                    nextCylinderGroup = a;
                                    break;
                                }
                            }
                        }

                        // Members are sorted descending so the highest moves first, into the
                        // cylinder's freed slot. Continuing the example, members 9, 8 and 7 become
                        // 10, 9 and 8, and the header goes to 7.
                        List<Cylinder> listCylinderGroup = cylinderService.GetCylindersByCylinderGroup(nextCylinderGroup).OrderByDescending(c => c.Position).ToList();
                        nextCylinderGroup.Position += 1;
                        cylinderGroupsService.UpdateCylinderGroup(nextCylinderGroup);

                        foreach (var c in listCylinderGroup)
                        {
                            c.Position += 1;
                            cylinderService.UpdateCylinder(c);
                        }

                        // Places the cylinder just above the shifted header; in the example that
                        // is 7 - 1 = 6, the slot the header left.
                        cylinder.Position = nextCylinderGroup.Position - 1;
                        cylinderService.UpdateCylinder(cylinder);
                    }
                }


                LogManager.LogTechnical("Cilindro movido para cima com sucesso!");
            }
        }
    }
}

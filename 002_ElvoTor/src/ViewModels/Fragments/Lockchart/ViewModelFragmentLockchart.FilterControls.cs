/*
 * Applies the lockchart filter toggles. ToggleStates turns the current states, structure and
 * target selections into new show-states and show-structure values on the shared user
 * configuration. It saves that configuration for the current system and authenticated user, then
 * rebuilds the view: it clears the search, reloads the source lists on the UI dispatcher,
 * recomputes the key and cylinder view models, combobox states and list filters, and recalculates
 * the lockchart. The steps run in that order, with the configuration changed and saved before the
 * reload. It ends by either warning about remaining search text or selecting the first key and
 * cylinder.
 */
using ElvoTor.Base;
using ElvoTor.Context;
using ElvoTor.Controllers.Lock;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Helpers.Logging;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Workdialog;
using ElvoTor.Services.Configuration.Database;
using ElvoTor.Services.Configuration.User;
using ElvoTor.Services.Design;
using ElvoTor.Services.Workdialog;
using ElvoTor.Services.Workorder;
using ElvoTor.Types.General;
using ElvoTor.Types.Lockchart;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Commands;
using ElvoTor.Windows;
using ElvoTor.Windows.Workorder.Electronic;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        //--------------------------
        #region Filter controls
        //--------------------------
        public async void ToggleStates()
        {
            // Toggles the show-states flags from the current selection. When active elements are
            // selected, the archived or historicised flag is added; when archived/historicised
            // elements are selected, it is taken away. This first block only adds flags, so it is
            // skipped once the value is already All. Being async void, the method cannot be
            // awaited by callers, and its exceptions are not handed back to them. Example: value
            // None, target Key and ActiveElements selected ORs Archived into the value.
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != UserConfigurationDataModelLists.ShowStatesFlag.All)
            {
                if (SelectedFilterStates == SelectionKeyCylinderStates.ActiveElements)
                {
                    // With both lists targeted, the value is set straight to All rather than one
                    // flag being added.
                    if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                    {
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates = UserConfigurationDataModelLists.ShowStatesFlag.All;
                    }
                    else
                    {
                        // Keys map to the Archived flag and cylinders to the Historicised flag.
                        // ORing keeps any flag already set for the other target.
                        if (SelectedFilterTarget == SelectionKeyCylinderType.Key && UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != UserConfigurationDataModelLists.ShowStatesFlag.Archived)
                        { UserConfigurationService.UserConfiguration.Lists.LockchartShowStates |= UserConfigurationDataModelLists.ShowStatesFlag.Archived; }

                        if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder && UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != UserConfigurationDataModelLists.ShowStatesFlag.Historicised)
                        { UserConfigurationService.UserConfiguration.Lists.LockchartShowStates |= UserConfigurationDataModelLists.ShowStatesFlag.Historicised; }
                    }
                }
            }

            // Mirror of the block above: it removes flags, and it is skipped when the value is
            // None, so the subtractions below never run on None.
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != UserConfigurationDataModelLists.ShowStatesFlag.None)
            {
                if (SelectedFilterStates == SelectionKeyCylinderStates.ArchivedHistoricisedElements)
                {
                    if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                    {
                        UserConfigurationService.UserConfiguration.Lists.LockchartShowStates = UserConfigurationDataModelLists.ShowStatesFlag.None;
                    }
                    else
                    {
                        // The subtraction is arithmetic rather than a bit clear, so it only gives
                        // the intended value when Archived is part of the current value. The outer
                        // None test and this Historicised test skip the states where Archived is
                        // not set.
                        if (SelectedFilterTarget == SelectionKeyCylinderType.Key && UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != UserConfigurationDataModelLists.ShowStatesFlag.Historicised)
                        { UserConfigurationService.UserConfiguration.Lists.LockchartShowStates -= UserConfigurationDataModelLists.ShowStatesFlag.Archived; }

                        // Same rule for cylinders: Historicised is only subtracted when the value
                        // is neither None nor Archived alone.
                        if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder && UserConfigurationService.UserConfiguration.Lists.LockchartShowStates != UserConfigurationDataModelLists.ShowStatesFlag.Archived)
                        { UserConfigurationService.UserConfiguration.Lists.LockchartShowStates -= UserConfigurationDataModelLists.ShowStatesFlag.Historicised; }
                    }
                }
            }

            // Each structure value pairs a key part with a cylinder part, for example
            // KeyPhysicalCylinderElectronic, or Composite when both parts are the same. Each block
            // sets the chosen target's part to the selected structure and keeps the other part.
            // Values a switch does not list already have the wanted part and stay unchanged.
            if (SelectedFilterStructure == SelectionStructure.All)
            {
                // With both lists targeted, the whole value is replaced, which drops any
                // per-target part.
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.All; }

                // Key target: the key restriction is lifted and the cylinder part kept. Example:
                // KeyPhysicalCylinderElectronic becomes CylinderElectronic, CompositePhysical
                // becomes CylinderPhysical, and KeyElectronic becomes All.
                if (SelectedFilterTarget == SelectionKeyCylinderType.Key)
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.All; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysicalCylinderElectronic:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CylinderElectronic; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronicCylinderPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CylinderPhysical; } break;
                    }

                // Cylinder target: the cylinder restriction is lifted and the key part kept.
                // Example: CompositePhysical becomes KeyPhysical, CylinderElectronic becomes All,
                // and KeyElectronicCylinderPhysical becomes KeyElectronic.
                if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysicalCylinderElectronic:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysical; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.All; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronicCylinderPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronic; } break;
                    }
            }

            if (SelectedFilterStructure == SelectionStructure.PhysicalElements)
            {
                // With both lists targeted, keys and cylinders are both restricted to physical.
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical; }

                // The key part becomes physical. Example: KeyElectronic becomes KeyPhysical,
                // CylinderPhysical becomes CompositePhysical, and CompositeElectronic becomes
                // KeyPhysicalCylinderElectronic.
                if (SelectedFilterTarget == SelectionKeyCylinderType.Key)
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case UserConfigurationDataModelLists.ShowStructureFlag.All:
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysical; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronicCylinderPhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderElectronic:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysicalCylinderElectronic; } break;
                    }

                // The cylinder part becomes physical. Example: All becomes CylinderPhysical,
                // KeyPhysical becomes CompositePhysical, and KeyElectronic becomes
                // KeyElectronicCylinderPhysical.
                if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case UserConfigurationDataModelLists.ShowStructureFlag.All:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CylinderPhysical; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysicalCylinderElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronic:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronicCylinderPhysical; } break;
                    }
            }

            // Electronic counterpart of the physical block, with the same per-target pattern and
            // CompositeElectronic for both lists.
            if (SelectedFilterStructure == SelectionStructure.ElectronicElements)
            {
                if (SelectedFilterTarget == SelectionKeyCylinderType.All)
                { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic; }

                // Example: KeyPhysical becomes KeyElectronic, CylinderPhysical becomes
                // KeyElectronicCylinderPhysical, and CylinderElectronic becomes
                // CompositeElectronic.
                if (SelectedFilterTarget == SelectionKeyCylinderType.Key)
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case UserConfigurationDataModelLists.ShowStructureFlag.All:
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronic; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysicalCylinderElectronic:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderElectronic: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronicCylinderPhysical; } break;
                    }

                // Example: CylinderPhysical becomes CylinderElectronic, KeyPhysical becomes
                // KeyPhysicalCylinderElectronic, and KeyElectronic becomes CompositeElectronic.
                if (SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                    switch (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure)
                    {
                        case UserConfigurationDataModelLists.ShowStructureFlag.All:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CylinderPhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CylinderElectronic; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysical:
                        case UserConfigurationDataModelLists.ShowStructureFlag.CompositePhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.KeyPhysicalCylinderElectronic; } break;
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronic:
                        case UserConfigurationDataModelLists.ShowStructureFlag.KeyElectronicCylinderPhysical: { UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure = UserConfigurationDataModelLists.ShowStructureFlag.CompositeElectronic; } break;
                    }
            }

            // Saves the configuration object that was changed in place above, for the current
            // system and authenticated user, before anything is reloaded.
            UserConfigurationService.UpdateUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);

            // The search is cleared before the lists are rebuilt; the search label is still
            // checked once the rebuild is done.
            SearchClear();

            // Sets the visibility flag of each targeted list for the length of the reload. The
            // same flags are set back to false once the lockchart has been recalculated.
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || (SelectedFilterTarget == SelectionKeyCylinderType.Key))
            { VisibilityKeyList = true; }
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
            { VisibilityCylinderList = true; }
            // Awaiting these 150 ms delays hands control back to the dispatcher before and after
            // the reload, so queued UI work can run in between.
            await Task.Delay(150);

            // Invoke with a Func<Task> returns the task made by the async lambda. Awaiting it
            // waits until the whole body, including LoadSourceLists, has finished on the UI
            // thread.
            await Application.Current.Dispatcher.Invoke(new Func<Task>(async () =>
            {
                // The view models, combobox states and list filters are computed only after the
                // source lists have been reloaded, and in this order.
                await LoadSourceLists(false);

                CalculateKeyViewModel();
                CalculateCylinderViewModel();
                CalculateComboboxStates();
                // The key and cylinder list filters are set after the combobox states are
                // calculated.
                SetFilterKeyList();
                SetFilterCylinderList();
            }));
            await Task.Delay(150);

            // The lockchart itself is recalculated outside the dispatcher block, after both lists
            // have been filtered.
            CalculateLockchart();

            // Resets the visibility flags set before the reload, for the same targets.
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || (SelectedFilterTarget == SelectionKeyCylinderType.Key))
            { VisibilityKeyList = false; }
            if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
            { VisibilityCylinderList = false; }

            // If search text remains, the grid selection is cleared and a German message says the
            // lockchart is shown with the electronics filter applied and does not match the search
            // input.
            if (SearchTextLabel.Length > 0)
            {
                LockchartSearchGridView.ClearSelection();
                ShowSystemMessage("Schließplan angezeigt und Elektronikfilter angewendet. Achtung: Anzeige entspricht nicht der Suchbegriffeingabe.");
            }
            else
            {
                // Without search text, the first key and the first cylinder are selected. An empty
                // list leaves that side's current selection as it is.
                if (KeyHorizontalItems.Count > 0) { SelectedHorizontalItem = KeyHorizontalItems.First(); }
                if (CylinderVerticalItems.Count > 0) { SelectedVerticalItem = CylinderVerticalItems.First(); }
                // These notifications are raised after the selection is set, so bound controls
                // re-read both availability properties against the new selection.
                Changed(nameof(IsManualCylinderEditAvailable));
                Changed(nameof(IsManualKeyEditAvailable));
            }
        }
        #endregion
    }
}

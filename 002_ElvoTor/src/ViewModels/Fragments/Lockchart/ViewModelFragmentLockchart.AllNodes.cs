/*
 * Expands or collapses every key-line and key-group node of the lockchart's key list, then
 * rebuilds the row collection that the chart binds to. Both ExpandAllNodes and CollapseAllNodes
 * work out the selection structure from the user's configured setting, and neither acts while the
 * key list is filtered or the electronic structure is shown. Expanding resets the rows, puts the
 * list back into normal data mode and hands the work to a progress view, while OpenAllNodes opens
 * each closed node and reports its progress. Collapsing and opening both finish by refilling
 * either the flipped or the normal row collection, selecting its first row and refreshing the
 * chart. The shared isUpdatingNodes flag makes a second request return early while one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    /// <summary>
    /// Lockchart ViewModel fragment
    /// </summary>
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        /// <summary>
        /// Because this is async void, callers cannot await it, so the isUpdatingNodes flag is the
        /// only guard against starting a second run.
        /// </summary>
        public async void ExpandAllNodes()
        {
            if (isUpdatingNodes)
                return;

            // The structure defaults to CLIQ. A setting of 1, 2 or 7 selects physical elements,
            // and 3, 5 or 8 selects electronic ones, so a setting of 4 keeps CLIQ.
            SelectionStructure selectionStructure = SelectionStructure.CLIQStructure;
            int showStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
            if (showStructure == 1 || showStructure == 2 || showStructure == 7)
                selectionStructure = SelectionStructure.PhysicalElements;
            if (showStructure == 3 || showStructure == 5 || showStructure == 8)
                selectionStructure = SelectionStructure.ElectronicElements;

            // Nothing is expanded while the key list is filtered or while electronic elements are
            // shown.
            if (KeyListLockchartService.KeyListDataMode == KeyListDataMode.Filtered || selectionStructure == SelectionStructure.ElectronicElements)
                return;

            isUpdatingNodes = true;
            // Notifications stay stopped through the row reset and the progress view call, and
            // they are restarted before the flag is cleared.
            ServiceLocator.Current.GetService<INotificationsManager>().Stop();
            ResetLockchartRows();
            // The short delay yields to the UI thread so the reset rows can render before the data
            // mode changes.
            await Task.Delay(20);
            // Normal mode makes the whole key list, not a filtered subset, the basis for opening
            // nodes.
            KeyListLockchartService.SetDataMode(keyListItems, KeyListDataMode.Normal);
            // The progress view is given StartOpenNodes as its action.
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.OpenNodes, LanguageManager[StringTable.Get(41482)], false, LanguageManager[StringTable.Get(41521)], new Action(StartOpenNodes), true);
            ServiceLocator.Current.GetService<INotificationsManager>().Start();
            isUpdatingNodes = false;
        }

        public async void CollapseAllNodes()
        {
            if (isUpdatingNodes)
                return;

            SelectionStructure selectionStructure = SelectionStructure.CLIQStructure;
            int showStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
            if (showStructure == 1 || showStructure == 2 || showStructure == 7)
                selectionStructure = SelectionStructure.PhysicalElements;
            if (showStructure == 3 || showStructure == 5 || showStructure == 8)
                selectionStructure = SelectionStructure.ElectronicElements;

            // The same filter and structure guard as in ExpandAllNodes applies to collapsing.
            if (KeyListLockchartService.KeyListDataMode == KeyListDataMode.Filtered || selectionStructure == SelectionStructure.ElectronicElements)
                return;

            ResetLockchartRows();
            await Task.Delay(20);
            // In this method the flag is set only after the rows have been reset and the first
            // delay has passed.
            isUpdatingNodes = true;

            for (int i = 0; i < keyListItems.Count; i++)
            {
                // Only key lines whose state is Opened get their click command executed. Key
                // groups are left untouched here.
                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    KeyListItemKeyLineAdapter keyLine = (KeyListItemKeyLineAdapter)keyListItems[i];
                    if (keyLine.NodeState == ListNodeState.Opened)
                        keyLine.ClickNodeCommand.Execute(true);
                }
            }

            await Task.Delay(20);

            // The flipped layout keeps its rows in flippedKeyRows and the other layout keeps them
            // in keyRows. A new collection instance is assigned and announced so that bindings
            // pick it up.
            if (LockchartController.Flipped)
            {
                flippedKeyRows = new ObservableCollection<object>();
                for (int i = 0; i < keyListItems.Count; i++)
                    flippedKeyRows.Add(keyListItems[i]);
                Changed(StringTable.Get(42233));
                // With no key items, no row is selected.
                selectedFlippedKeyRow = flippedKeyRows.Count > 0 ? flippedKeyRows[0] : null;
                Changed(StringTable.Get(42264));
            }
            else
            {
                keyRows = new ObservableCollection<object>();
                for (int i = 0; i < keyListItems.Count; i++)
                    keyRows.Add(keyListItems[i]);
                Changed(StringTable.Get(42316));
                selectedKeyRow = keyRows.Count > 0 ? keyRows[0] : null;
                Changed(StringTable.Get(42343));
            }

            await Task.Delay(20);
            RefreshLockchart();
            isUpdatingNodes = false;
        }

        /// <summary>
        /// Runs as the progress view's action. The first item supplies the system ID.
        /// </summary>
        public async void OpenAllNodes()
        {
            // This snapshot is used only to count key lines, and the loop below walks the live
            // keyListItems.
            List<KeyListItemAdapter> items = keyListItems.ToList();
            // For example, 3 key lines plus 2 key groups in the first item's system give a total
            // of 5. An empty list gives 0 and skips the service call.
            int total = items.FindAll(item => item.ID.ItemType == KeyListItemType.KeyLine).Count + (keyListItems.Count > 0 ? KeyGroupsService.GetKeyGroupsBySystem(keyListItems[0].IDSystem).Count : 0);
            int current = 0;
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.OpenNodes, 0, total, 0);
            string progressFormat = StringTable.Get(41572);

            // The counter advances for every key line and key group, open or closed, so the
            // displayed count runs up to the number of such items in the list.
            for (int i = 0; i < keyListItems.Count; i++)
            {
                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    current++;
                    progressViewActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes, string.Format(progressFormat, LanguageManager[StringTable.Get(41521)], current, total), "");
                    KeyListItemKeyLineAdapter keyLine = (KeyListItemKeyLineAdapter)keyListItems[i];
                    // Only closed key lines are clicked. Their state is then set to Opened and
                    // passed to UpdateEntity.
                    if (keyLine.NodeState == ListNodeState.Closed)
                    {
                        keyLine.ClickNodeCommand.Execute(true);
                        keyLine.NodeState = ListNodeState.Opened;
                        KeyListLockchartService.UpdateEntity(keyLine, KeyListItemType.KeyLine);
                    }
                }

                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    current++;
                    progressViewActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes, string.Format(progressFormat, LanguageManager[StringTable.Get(41521)], current, total), "");
                    KeyListItemKeyGroupAdapter keyGroup = (KeyListItemKeyGroupAdapter)keyListItems[i];
                    // Closed key groups are handled the same way as key lines, using the KeyGroup
                    // item type.
                    if (keyGroup.NodeState == ListNodeState.Closed)
                    {
                        keyGroup.ClickNodeCommand.Execute(true);
                        keyGroup.NodeState = ListNodeState.Opened;
                        KeyListLockchartService.UpdateEntity(keyGroup, KeyListItemType.KeyGroup);
                        keyGroup.NodeState = ListNodeState.Opened;
                    }
                }
            }

            // The progress view is closed before the rows are rebuilt.
            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.OpenNodes);
            await Task.Delay(20);

            if (LockchartController.Flipped)
            {
                flippedKeyRows = new ObservableCollection<object>();
                for (int i = 0; i < keyListItems.Count; i++)
                    flippedKeyRows.Add(keyListItems[i]);
                Changed(StringTable.Get(42233));
            }
            else
            {
                keyRows = new ObservableCollection<object>();
                for (int i = 0; i < keyListItems.Count; i++)
                    keyRows.Add(keyListItems[i]);
                Changed(StringTable.Get(42316));
            }

            // The search context receives the items after opening, so searching covers the rows
            // that have just become visible.
            SearchContext1.SetSourceData(keyListItems);
            await Task.Delay(20);

            if (LockchartController.Flipped)
            {
                // The first row is selected, or none when the collection is empty.
                selectedFlippedKeyRow = flippedKeyRows.Count > 0 ? flippedKeyRows[0] : null;
                Changed(StringTable.Get(42264));
            }
            else
            {
                selectedKeyRow = keyRows.Count > 0 ? keyRows[0] : null;
                Changed(StringTable.Get(42343));
            }

            await Task.Delay(20);
            // The chart is refreshed last, after the rows and the selection have been replaced.
            RefreshLockchart();
        }
    }
}

/*
 * Keeps the lockchart grid's two header axes and their selections in step with list-change
 * messages. LockchartController.Flipped sets the layout: unflipped puts cylinders on the
 * horizontal axis and keys on the vertical one, flipped swaps them, and the handlers that touch
 * the headers branch on it. Key group and electronic key updates wrap the message entity in an
 * adapter, push it into KeyListLockchartService, refresh the list, then call UpdateLockChartAsync.
 * That method swaps the adapter into the key axis by ID, reruns the search and restores both
 * selections by ID. Selection fields are written directly, so each path raises its own Changed
 * notifications.
 */
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DragAndDrop;
using ElvoTor.Helpers;
using ElvoTor.Helpers.Keys;
using ElvoTor.Helpers.Lockcharts;
using ElvoTor.Helpers.Reports;
using ElvoTor.Messages;
using ElvoTor.Messages.Eventing.Core;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Core;
using ElvoTor.ViewModels.Fragments.SensitiveData;
using ElvoTor.ViewModels.Interfaces;
using ElvoTor.ViewModels.Pages.Lockcharts;
using ElvoTor.ViewModels.Parameters.Core.MessageBox;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    /// <summary>
    /// Klasa koja predstavlja kontrolu za sve preglede lockcharta
    /// </summary>
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        /// <summary>
        /// Poruka emitovana kada se promenila lista cilindara
        /// </summary>
        /// <param name="message">poruka</param>
        private void CylinderMovedInListMessageEventMethod(CylinderMovedInListMessage message)
        {
            // Cylinders sit on the horizontal axis when unflipped and on the vertical axis when
            // flipped, so the moved order from cylinderListItems is copied onto whichever axis
            // holds them.
            LogManager.LogTechnical("Starting updating of lockchart data after cylinder was moved in list");

            //This way we update actual lockchart representation and model that is hidden behind, maybe there is some better way for different actions, but this is valid for all of them. 
            if (!LockchartController.Flipped)
            {
                // A new collection instance is built instead of clearing the old one, and a change
                // notification is raised once it is filled.
                horizontalItems = new ObservableCollection<object>();

                for (int i = 0; i < cylinderListItems.Count; i++)
                {
                    horizontalItems.Add(cylinderListItems[i]);
                }

                Changed("VerticalData");
            }
            else
            {
                verticalItems = new ObservableCollection<object>();

                for (int i = 0; i < cylinderListItems.Count; i++)
                {
                    verticalItems.Add(cylinderListItems[i]);
                }

                Changed("HorizontalData");
            }

            LogManager.LogTechnical("Finished updating of lockchart data after cylinder was moved in list");
        }

        /// <summary>
        /// Metoda se poziva kada se promeni status elementa
        /// </summary>
        /// <param name="message">the message</param>
        private void DynamicKeyJobElementStatusChangedMessageEventMethod(DynamicKeyJobElementStatusChangedMessage message)
        {
            // The status change alters neither header, so only the selection notifications are
            // raised, making bound views read both selected items again.
            Changed("SelectedVerticalItem");
            Changed("SelectedHorizontalItem");
        }

        /// <summary>
        /// Metoda se poziva kada se promeni element
        /// </summary>
        /// <param name="message">the message</param>
        private void KeyGroupUpdatedMessageEventMethod(KeyGroupUpdatedMessage message)
        {
            keyIndexToSelect = 0;
            // The whole key list goes back to Normal data mode before the entity is replaced, so
            // the steps below start from Normal mode whatever mode was active before.
            KeyListLockchartService.SetDataMode(keyListItems, Types.Keys.KeyListDataMode.Normal);

            KeyListItemKeyGroupAdapter keyGroup = new KeyListItemKeyGroupAdapter(message.KeyGroup);
            KeyListLockchartService.UpdateEntity(keyGroup, KeyListItemType.KeyGroup);

            // The refresh handler is called directly with a built message, so the list refresh
            // runs before UpdateLockChartAsync touches the headers.
            RefreshListLockchartMessageEventMethod(new RefreshListLockchartMessage(keyGroup.ID.ID, KeyListItemType.KeyGroup, false, null));

            UpdateLockChartAsync(keyGroup);
        }

        /// <summary>
        /// Metoda se poziva kada se promeni element
        /// </summary>
        /// <param name="message">the message</param>
        private void ElectronicKeyUpdatedMessageEventMethod(ElectronicKeyUpdatedMessage message)
        {
            keyIndexToSelect = 0;
            // The flag reads true only while the steps down to the end of this handler run.
            isElectronicKeyUpdating = true;

            KeyListLockchartService.SetDataMode(keyListItems, Types.Keys.KeyListDataMode.Normal);
            KeyListItemElectronicKeyAdapter keyGroup = new KeyListItemElectronicKeyAdapter(message.ElectronicKey);

            KeyListLockchartService.UpdateEntity(keyGroup, KeyListItemType.ElectronicKey);

            var populatedDictionaries = PopulateDictionariesAsync(true);

            RefreshListLockchartMessageEventMethod(new RefreshListLockchartMessage(keyGroup.ID.ID, KeyListItemType.ElectronicKey, false, null));

            UpdateLockChartAsync(keyGroup);

            isElectronicKeyUpdating = false;
        }

        /// <summary>
        /// Azurira lockchart
        /// </summary>
        /// <param name="updated">azurirani element</param>
        private void UpdateLockChartAsync(KeyListItemAdapter updated)
        {
            // This list is filled only after the search has run, from the cylinder axis, so the
            // cylinder selection can be restored against the refreshed header.
            System.Collections.ObjectModel.ObservableCollection<CylinderListItemAdapter> CylindersList = new System.Collections.ObjectModel.ObservableCollection<CylinderListItemAdapter>();
            // When unflipped, keys are on the vertical axis and cylinders on the horizontal one.
            // The else branch runs the same procedure with the axes swapped.
            if (!lockchartController.Flipped)
            {
                //CONVERT DATA FROM HORIZONTAL HEADER
                ObservableCollection<KeyListItemAdapter> keyList = new ObservableCollection<KeyListItemAdapter>();
                for (int i = 0; i < verticalItems.Count; i++)
                {
                    keyList.Add(verticalItems[i] as KeyListItemAdapter);
                }
                // If no header key has the updated ID, the method returns with no header change,
                // no search and no notifications.
                if (keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID)) == null) return;
                // Replacing at the found index keeps the header order. With IDs 1, 2, 3 and an
                // update for ID 2, index 1 is overwritten and the order stays 1, 2, 3.
                keyList[keyList.IndexOf(keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID)))] = updated;

                // The existing collection is cleared and refilled rather than replaced, so
                // anything holding this instance sees the new contents through collection-change
                // events.
                verticalItems.Clear();
                for (int i = 0; i < keyList.Count; i++)
                {
                    verticalItems.Add(keyList[i]);
                }

                // The selected cylinder is captured before the search command runs, because
                // afterwards it is looked up again by ID in the refreshed cylinder header.
                CylinderListItemAdapter selectedCylinder = (CylinderListItemAdapter)SelectedHorizontalItem;
                SearchButtonCommand.Execute(null); //refresh the lockchart -- not quite! because the selected cylinder doesn't want to refresh

                // The key list is rebuilt from verticalItems as they stand after the search, since
                // the search can change the key header.
                keyList.Clear();
                for (int i = 0; i < verticalItems.Count; i++)
                {
                    keyList.Add(verticalItems[i] as KeyListItemAdapter);
                }


                for (int i = 0; i < horizontalItems.Count; i++)
                {
                    CylindersList.Add(horizontalItems[i] as CylinderListItemAdapter);
                }

                // Select the updated key again by ID from the refreshed header. If the search
                // filtered it out, fall back to the first header entry, or to no selection if the
                // header is empty.
                if(keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID)) != null)
                {
                    // Backing fields are set directly, so the change notifications are raised
                    // explicitly at the end of the branch.
                    selectedVerticalItem = keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID));
                }
                else
                {
                    selectedVerticalItem = verticalItems.FirstOrDefault();
                }

                if(selectedCylinder != null)
                {
                    // If the previously selected cylinder is no longer in the refreshed header,
                    // this yields null and no cylinder is selected.
                    selectedHorizontalItem = CylindersList.FirstOrDefault(x => x.ID.Equals(selectedCylinder.ID));
                }
                else
                {
                    // With no previous selection, take the first cylinder, if any.
                    selectedHorizontalItem = CylindersList.FirstOrDefault();
                }
        
                Changed("SelectedVerticalItem");
                Changed("SelectedHorizontalItem");
                Changed("HorizontalData");
            }
            else
            {
                //CONVERT DATA FROM VERTICAL HEADER
                ObservableCollection<KeyListItemAdapter> keyList = new ObservableCollection<KeyListItemAdapter>();
                for (int i = 0; i < horizontalItems.Count; i++)
                {
                    keyList.Add(horizontalItems[i] as KeyListItemAdapter);
                }
                // This is the same early return as in the unflipped branch: if the horizontal
                // header holds no key with the updated ID, nothing changes.
                if (keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID)) == null) return;
                keyList[keyList.IndexOf(keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID)))] = updated;

                horizontalItems.Clear();
                for (int i = 0; i < keyList.Count; i++)
                {
                    horizontalItems.Add(keyList[i]);
                }

                // In this layout the cylinders are on the vertical axis, so the selected cylinder
                // comes from SelectedVerticalItem.
                CylinderListItemAdapter selectedCylinder = (CylinderListItemAdapter)SelectedVerticalItem;
                SearchButtonCommand.Execute(null); //refresh the lockchart -- not quite! because the selected cylinder doesn't want to refresh

                keyList.Clear();
                for (int i = 0; i < horizontalItems.Count; i++)
                {
                    keyList.Add(horizontalItems[i] as KeyListItemAdapter);
                }


                for (int i = 0; i < verticalItems.Count; i++)
                {
                    CylindersList.Add(verticalItems[i] as CylinderListItemAdapter);
                }

                // The key selection is restored by ID. It falls back to the first horizontal
                // header entry, or to null when that header is empty.
                if (keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID)) != null)
                {
                    selectedHorizontalItem = keyList.FirstOrDefault(x => (x as KeyListItemAdapter).ID.Equals(updated.ID));
                }
                else
                {
                    selectedHorizontalItem = horizontalItems.FirstOrDefault();
                }

                if(selectedCylinder != null)
                {
                    // This yields null, leaving no cylinder selected, when the old cylinder is
                    // gone from the refreshed vertical header.
                    selectedVerticalItem = CylindersList.FirstOrDefault(x => x.ID.Equals(selectedCylinder.ID));
                }
                else
                {
                    selectedVerticalItem = CylindersList.FirstOrDefault();
                }

                Changed("SelectedHorizontalItem");
                Changed("SelectedVerticalItem");
                Changed("VerticalData");
            }
        }
    }
}

using ElvoTor.Context;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Events;
using ElvoTor.Managers.Language;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utilities;
using ElvoTor.ViewModels.Bases;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Changed

        /// <summary>
        /// This event is executed as an asynchronous callback when this ViewModel is changed.
        /// </summary>
        internal async override void Changed()
        {
            // As an async void method, no exception can reach a caller, so every failure ends in
            // this catch.
            try
            {
                // Both methods share this flag, so a call that arrives while either refresh is
                // still running returns at once. That change is dropped, not queued.
                if (InChanged)
                    return;

                LogManager.LogTechnical(LanguageManager[1416725]); /* IN CHANGED! */

                // The flag is set before the first await, so calls that re-enter during the delays
                // below see it and return.
                InChanged = true;

                /* To avoid possible InvalidOperationException. */
                await Task.Delay(10);

                /* Invoke matters that need to be as part of the main thread. */
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    /* To avoid possible InvalidOperationException. */
                    await Task.Delay(10);
                
                    /* We need to check if it's low resolution. */
                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;

                    /* Notify the view. */
                    OnPropertyChanged(nameof(IsLowResolution));
                
                    /* In low resolution, the textbox is placed on another row. */
                    TextboxRow = IsLowResolution ? 2 : 1;
                });

                /* To avoid possible InvalidOperationException. */
                await Task.Delay(10);

                /* We need to check if it's low resolution. */
                IsLowResolution = ProgramContext.Current.UI.IsLowResolution;

                /* Change complete. */
                Changed(LanguageManager[34137]); /* LOCKCHART */

                /* Send log information. */
                LogManager.LogTechnical(LanguageManager[1416750]); /* CHANGED! */

                /* To avoid possible InvalidOperationException. */
                await Task.Delay(10);

                InChanged = false;
            }
            catch
            {
                /* Notify the user. */
                MessageDialogManager.ShowError(LanguageManager[61081]); /* OPERATIONS COULD NOT BE COMPLETED DUE TO AN ERROR. */

                // The flag is cleared on the error path too. If it stayed set, every later change
                // would be skipped.
                InChanged = false;
            }
        }
        #endregion

        #region OnDataOperationCompletedDataSetChanged

        /// <summary>
        /// This event is executed when the data operation has completed for a data set change.
        /// </summary>
        /// <param name="wasCancelled">Whether the data operation was cancelled.</param>
        internal async Task OnDataOperationCompletedDataSetChanged(bool wasCancelled)
        {
            // The work runs on a thread-pool thread. Only the block handed to the dispatcher
            // touches the filters and lists on the UI thread. The returned task also completes
            // when the flag causes an early return.
            await Task.Run(async () =>
            {
                try
                {
                    if (InChanged)
                        return;

                    /* Send log information. */
                    LogManager.LogTechnical(LanguageManager[1416725]); /* IN CHANGED! */

                    InChanged = true;

                    /* To avoid possible InvalidOperationException. */
                    await Task.Delay(10);

                    /* Invoke matters that need to be as part of the main thread. */
                    await Application.Current.Dispatcher.Invoke(async () =>
                    {
                        // A target of All clears both column filters. Key or Cylinder clears only
                        // that side. The wasCancelled flag is passed to the clear methods
                        // unchanged.
                        if (SelectedFilterTarget == SelectionKeyCylinderType.All || /* ALL */
                            SelectedFilterTarget == SelectionKeyCylinderType.Key) /* KEY */
                            ExecuteClearKeyColumnDataFilter(wasCancelled);

                        if (SelectedFilterTarget == SelectionKeyCylinderType.All || /* ALL */
                            SelectedFilterTarget == SelectionKeyCylinderType.Cylinder) /* CYLINDER */
                            ExecuteClearCylinderColumnDataFilter(wasCancelled);

                        /* Set the lists data mode. */
                        KeyListLockchartService.SetDataMode(KeyLockchartDataSource, KeyListDataMode.Normal);
                        // Both lists go back to Normal mode whatever the filter target is, and
                        // only after the filters have been cleared.
                        CylinderListLockchartService.SetDataMode(CylinderLockchartDataSource, CylinderListDataMode.Normal); /* NORMAL */
                    });

                    /* To avoid possible InvalidOperationException. */
                    await Task.Delay(10);

                    /* We need to check if it's low resolution. */
                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;

                    /* Change complete. */
                    Changed(LanguageManager[34137]); /* LOCKCHART */

                    /* Send log information. */
                    LogManager.LogTechnical(LanguageManager[1416750]); /* CHANGED! */

                    /* To avoid possible InvalidOperationException. */
                    await Task.Delay(10);

                    InChanged = false;
                }
                catch
                {
                    /* Notify the user. */
                    MessageDialogManager.ShowError(LanguageManager[61081]); /* OPERATIONS COULD NOT BE COMPLETED DUE TO AN ERROR. */

                    // The flag is reset here as well, so one failed refresh does not block later
                    // ones.
                    InChanged = false;
                }
            });
        }
        #endregion
    }
}

using ElvoTor.CustomControls.TextBoxes;
using ElvoTor.CustomControls.Utils;
using ElvoTor.CustomControls.Fragments;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace ElvoTor.Fragments.Keys
{
    /// <summary>
    /// This class implements the fragment to display the key list.
    /// </summary>
    public partial class FragmentKeyList : Fragment
    {
        #region Private Fields

        /// <summary>
        /// This object stores the list data loaded listener of the list custom control.
        /// </summary>
        private ListDataLoadedListener listDataLoadedListener;

        /// <summary>
        /// This object stores the original order of the items.
        /// </summary>
        private IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter> oldDataSource = null;

        #endregion

        #region Constructor

        /// <summary>
        /// This method represents the constructor method of this class.
        /// </summary>
        /// <param name="fragmentID">The fragment ID.</param>
        public FragmentKeyList(string fragmentID) : base(fragmentID, Types.Fragments.FragmentType.KeyList)
        {
            // Initialize the components designed with XAML.
            InitializeComponent();

            // Assign the view model to the data context of this view.
            DataContext = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().
                CreateViewModel<ViewModels.Fragments.Keys.ViewModelFragmentKeyList>();

            // Get the list data loaded listener for the control with the specified control name.
            listDataLoadedListener = new ListDataLoadedListener(CustomRadGridViewKeyListList, ElvoTor.Types.UI.ListEntityType.KeyList);

            // Subscribe the data control sorting event.
            CustomRadGridViewKeyListList.Sorting += new System.EventHandler<GridViewSortingEventArgs>(RadGridView_Sorting);
        }

        /// <summary>
        /// This method handles the data control sorting event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void RadGridView_Sorting(object sender, GridViewSortingEventArgs e)
        {
            // Get the data source.
            IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter> dataSource = e.DataControl.ItemsSource as IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter>;

            // Check that the source is valid.
            if (dataSource == null)
            {
                // Cancel the event.
                e.Cancel = true;

                // Only a key list source can be regrouped here. Cancelling keeps the grid from
                // applying its own sort to a foreign source.
                return;
            }

            // Check for old state to change.
            if (e.OldSortingState == SortingState.None)
            {
                // Check for original source sorting cache.
                if (oldDataSource == null || oldDataSource.Count() != dataSource.Count() || !dataSource.All(c => oldDataSource.Contains(c)))
                    oldDataSource = new ObservableCollection<DataModel.Lists.KeyList.KeyListItemAdapter>(dataSource);

                // Store the sorting new state.
                e.NewSortingState = SortingState.Ascending;

                // Prepare the list.
                dataSource = new List<DataModel.Lists.KeyList.KeyListItemAdapter>();

                // for each list item view model.
                for (int i = 0; i < e.DataControl.Items.Count; i++)
                {
                    // Get the item.
                    DataModel.Lists.KeyList.KeyListItemAdapter item = e.DataControl.Items[i] as DataModel.Lists.KeyList.KeyListItemAdapter;

                    // Check for list item types.
                    if (item is DataModel.Lists.KeyList.KeyListItemKeyLineAdapter || item is DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter)
                        dataSource = dataSource.Append(item);
                    else
                    {
                        // Initialize the list.
                        IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter> itemsToSort = new List<DataModel.Lists.KeyList.KeyListItemAdapter>();

                        // for each group list item view model.
                        for (int j = i; j < e.DataControl.Items.Count; j++)
                        {
                            // Get the item.
                            DataModel.Lists.KeyList.KeyListItemAdapter otherItem = e.DataControl.Items[j] as DataModel.Lists.KeyList.KeyListItemAdapter;

                            // Check for list item types.
                            if (otherItem is DataModel.Lists.KeyList.KeyListItemKeyLineAdapter || otherItem is DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter)
                            {
                                // Store the new index.
                                i = j - 1;

                                // Stop.
                                break;
                            }
                            else
                            {
                                itemsToSort = itemsToSort.Append(otherItem);

                                // Store the last consumed index.
                                i = j;
                            }
                        }

                        // Sort.
                        IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter> sortedItems = itemsToSort.OrderBy(c => c.GetType().GetProperty(
                            (e.Column as GridViewDataColumn).GetDataMemberName()).GetValue(c));

                        // for each sorted add.
                        dataSource = dataSource.Concat(sortedItems);
                    }
                }
            }
            else if (e.OldSortingState == SortingState.Ascending)
            {
                // Store the sorting new state.
                e.NewSortingState = SortingState.Descending;

                // Prepare the list.
                dataSource = new List<DataModel.Lists.KeyList.KeyListItemAdapter>();

                // for each list item view model.
                for (int i = 0; i < e.DataControl.Items.Count; i++)
                {
                    // Get the item.
                    DataModel.Lists.KeyList.KeyListItemAdapter item = e.DataControl.Items[i] as DataModel.Lists.KeyList.KeyListItemAdapter;

                    // Check for list item types.
                    if (item is DataModel.Lists.KeyList.KeyListItemKeyLineAdapter || item is DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter)
                        dataSource = dataSource.Append(item);
                    else
                    {
                        // Initialize the list.
                        IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter> itemsToSort = new List<DataModel.Lists.KeyList.KeyListItemAdapter>();

                        // for each group list item view model.
                        for (int j = i; j < e.DataControl.Items.Count; j++)
                        {
                            // Get the item.
                            DataModel.Lists.KeyList.KeyListItemAdapter otherItem = e.DataControl.Items[j] as DataModel.Lists.KeyList.KeyListItemAdapter;

                            // Check for list item types.
                            if (otherItem is DataModel.Lists.KeyList.KeyListItemKeyLineAdapter || otherItem is DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter)
                            {
                                // Store the new index.
                                i = j - 1;

                                // Stop.
                                break;
                            }
                            else
                            {
                                itemsToSort = itemsToSort.Append(otherItem);

                                // Store the last consumed index.
                                i = j;
                            }
                        }

                        // Sort.
                        IEnumerable<DataModel.Lists.KeyList.KeyListItemAdapter> sortedItems = itemsToSort.OrderByDescending(c => c.GetType().GetProperty(
                            (e.Column as GridViewDataColumn).GetDataMemberName()).GetValue(c));

                        // for each sorted add.
                        dataSource = dataSource.Concat(sortedItems);
                    }
                }
            }
            else
            {
                // Store the sorting new state.
                e.NewSortingState = SortingState.None;

                // Restore the original order.
                dataSource = oldDataSource;
            }

            // Get the view model collection.
            var viewModelMain = (ObservableCollection<DataModel.Lists.KeyList.KeyListItemAdapter>)e.DataControl.ItemsSource;

            // for each open node.
            for (int i = 0; i < dataSource.Count(); i++)
            {
                // for each view model.
                for (int j = 0; j < viewModelMain.Count; j++)
                {
                    // Check if it is the same element.
                    if (viewModelMain[j].DeviceType == dataSource.ElementAt(i).DeviceType)
                    {
                        // Validate that the reference is the same, if yes, then move.
                        if (viewModelMain[j].ID == dataSource.ElementAt(i).ID)
                        {
                            // Move the matching row to position i so the collection ends up in the
                            // order built above. Rows are matched by DeviceType and ID together,
                            // because an ID alone can repeat across device types. Rows before i
                            // are already placed, so each move only pulls a row forward. For
                            // example, with rows A,B,C and the wanted order C,A,B, C moves from 2
                            // to 0, then A sits at 1 and B at 2. This moves items in place, so the
                            // grid keeps the same collection instance instead of getting a new
                            // source.
                            viewModelMain.Move(j, i);

                            // Stop.
                            break;
                        }
                    }
                }
            }

            // Cancel the event.
            e.Cancel = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method disposes all the underlining data when is called.
        /// </summary>
        public override void Dispose()
        {
            // Call the parent method to make underlining clean ups.
            base.Dispose();

            // Get the data context.
            object viewModel = DataContext;

            // Destroy the view model.
            Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().DestroyViewModel(ref viewModel);

            // Dispose the list data loade listener.
            listDataLoadedListener.Dispose();

            // Invalidate the data control.
            CustomRadGridViewKeyListList = null;

            // Invalidate the data context.
            DataContext = null;

            // Perform the memory flush.
            new Utils.MemoryManagement.MemoryManagement().FlushMemory();
        }

        #endregion
    }
}

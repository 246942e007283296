/*
 * Shows the cylinder list in a grid and keeps its order and selection in step with a view model
 * that comes from the view-model manager. Selection changes copy the grid's selected rows into the
 * view model. Sorting is done by hand: each header click moves through ascending, descending and
 * back to a saved unsorted order. The items are then moved inside the bound collection, with each
 * grouped cylinder placed again under its group row. The view model's columns mode then records
 * whether any column is still sorted. Dispose releases the view model and the data-loaded
 * listener.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.CustomControls.Utils;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Cylinders;
using System;
using System.Linq;
using System.Collections.Generic;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Fragments.Cylinders
{
	/// <summary>
	/// Interaction logic for FragmentCylinderList.xaml
	/// </summary>
	public partial class FragmentCylinderList : Fragment
	{
		#region Fields

		/// <summary>
		/// Listener built over the cylinder grid for the CylinderList entity type; it is disposed
		/// last in Dispose.
		/// </summary>
		private readonly ListDataLoadedListener listDataLoadedListener;

		/// <summary>
		/// Unsorted order saved when a sort starts from None, used again on the click that clears
		/// the sort.
		/// </summary>
		private IEnumerable<CylinderListItemAdapter> cylinderListItemAdapters;

		#endregion

		public FragmentCylinderList(string fragmentID)
			: base(fragmentID, FragmentType.CylinderList)
		{
			this.InitializeComponent();

			DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentCylinderList>();

			listDataLoadedListener = new ListDataLoadedListener(radGridView_Cylinders, ListEntityType.CylinderList);

			radGridView_Cylinders.Sorting += RadGridView_Sorting;
			radGridView_Cylinders.SelectionChanged += RadGridView_SelectionChanged;
		}

		/// <summary>
		/// The rows selected in the grid are the view model's SelectedGridItems, which the move and
		/// delete commands work on.
		/// </summary>
		private void RadGridView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			var selectedGridItems = (DataContext as ViewModelFragmentCylinderList)?.SelectedGridItems;
			// Events from controls nested in the grid bubble up with another OriginalSource and
			// are ignored, so only the grid's own selection replaces the list.
			if (selectedGridItems == null || e.OriginalSource != radGridView_Cylinders)
				return;

			selectedGridItems.Clear();
			foreach (object item in radGridView_Cylinders.SelectedItems)
				selectedGridItems.Add(item);
		}

		/// <summary>
		/// Runs the move command of the button's tag on its click only: the command's check tells
		/// the user why a filtered or sorted list can't be moved, so it is not asked on each requery.
		/// </summary>
		private void MoveButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			((System.Windows.Input.ICommand)((System.Windows.FrameworkElement)sender).Tag)?.Execute(null);
		}

		private async void RadGridView_Sorting(object sender, Telerik.Windows.Controls.GridViewSortingEventArgs e)
		{
			IEnumerable<CylinderListItemAdapter> dataSource = e.DataControl.ItemsSource as IEnumerable<CylinderListItemAdapter>;
			// Only a sequence of cylinder adapters can be reordered; for anything else the grid is
			// not allowed to sort.
			if (dataSource == null)
			{
				e.Cancel = true;
				return;
			}

			if (e.OldSortingState == Telerik.Windows.Controls.SortingState.None)
			{
				// Snapshots the unsorted order when a sort starts from None, so the third click
				// can restore it. The snapshot is rebuilt only when the items have changed.
				if(cylinderListItemAdapters == null || cylinderListItemAdapters.Count() != dataSource.Count() || !dataSource.All(c => cylinderListItemAdapters.Contains(c)))
					cylinderListItemAdapters = new System.Collections.ObjectModel.ObservableCollection<CylinderListItemAdapter>(dataSource);

				e.NewSortingState = Telerik.Windows.Controls.SortingState.Ascending;
				// Sorts by the value, read through reflection, of the adapter property named by
				// the column's data member.
				dataSource = dataSource.OrderBy((c) => { return c.GetType().GetProperty(((e.Column as Telerik.Windows.Controls.GridViewDataColumn).GetDataMemberName())).GetValue(c, null); });
			}
			else if (e.OldSortingState == Telerik.Windows.Controls.SortingState.Ascending)
			{
				e.NewSortingState = Telerik.Windows.Controls.SortingState.Descending;
				dataSource = dataSource.OrderByDescending((c) => { return c.GetType().GetProperty(((e.Column as Telerik.Windows.Controls.GridViewDataColumn).GetDataMemberName())).GetValue(c, null); });
			}
			else
			{
				e.NewSortingState = Telerik.Windows.Controls.SortingState.None;
				dataSource = cylinderListItemAdapters;
			}

			// Grouped cylinders are taken out first, so that sorting cannot separate them from
			// their group row.
			List<CylinderListItemAdapter> tempdataSource = new List<CylinderListItemAdapter>();
			for (int i = 0; i < dataSource.Count(); i++)
			{
				CylinderListItemAdapter currentItemAdapter = dataSource.ElementAt(i);
				if (!(currentItemAdapter is CylinderListItemCylinderGroupedAdapter))
					tempdataSource.Add(currentItemAdapter);
			}


			for (int i = 0; i < dataSource.Count(); i++)
			{
				if (dataSource.ElementAt(i) is CylinderListItemCylinderGroupedAdapter adapter)
				{
					// Each grouped cylinder goes right after its group row and after the members
					// of that group already put back. For example, with the group row at index 2
					// and one member already back, it goes to index 4.
					int firstIndex = tempdataSource.IndexOf(dataSource.ToList().Find(c => c.ID.ItemType == CylinderListItemType.CylinderGroup && c.ID.ID == adapter.UnderlyingCylinder.IDCylinderGroup));
					firstIndex++;
					firstIndex += tempdataSource.FindAll(c => c.ID.ItemType == CylinderListItemType.CylinderGrouped && ((CylinderListItemCylinderGroupedAdapter)c).UnderlyingCylinder.IDCylinderGroup == adapter.UnderlyingCylinder.IDCylinderGroup).Count;
					tempdataSource.Insert(firstIndex, adapter);
				}
			}

			// Reorders the bound ObservableCollection in place: item i of the new order is found
			// by type and ID and moved to position i.
			var data = (e.DataControl.ItemsSource as System.Collections.ObjectModel.ObservableCollection<CylinderListItemAdapter>);
			for (int i = 0; i < tempdataSource.Count();i++)
			{
				int index = data.ToList().IndexOf(data.ToList().Find(c => c.ID.ItemType == tempdataSource.ElementAt(i).ID.ItemType && c.ID.ID == tempdataSource.ElementAt(i).ID.ID));
				data.Move(index, i);
			}

			// The grid's own sort is cancelled because the collection is already in the new order.
			e.Cancel = true;
			for (int i = 0; i < radGridView_Cylinders.Columns.Count; i++)
			{
				// The mode is Ordered if the clicked column stays sorted or any other column still
				// shows a sort; otherwise it is Normal.
				if (radGridView_Cylinders.Columns[i].Header == e.Column.Header)
				{
					if (e.NewSortingState != Telerik.Windows.Controls.SortingState.None)
					{
						(DataContext as ViewModelFragmentCylinderList).CylinderListColumnsMode = CylinderListDataMode.Ordered;
						return;
					}
				}
				else if (radGridView_Cylinders.Columns[i].SortingState != Telerik.Windows.Controls.SortingState.None)
				{
					(DataContext as ViewModelFragmentCylinderList).CylinderListColumnsMode = CylinderListDataMode.Ordered;
					return;
				}
			}
			(DataContext as ViewModelFragmentCylinderList).CylinderListColumnsMode = CylinderListDataMode.Normal;
		}

		public override void Dispose()
		{
			base.Dispose();

			// The view model goes back to the manager that created it before the listener is
			// released.
			var disposable = DataContext;
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref disposable);
			disposable = null;

			DataContext = null;

			listDataLoadedListener.Dispose();
		}
	}
}

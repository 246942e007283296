/*
 * Lists the backup systems available for migration and lets the user pick one. The view model
 * fills DataItems from a MigrationShowBackupSystemListParameter on a background task. The select
 * command is enabled only when the list has items and a system is selected, and it returns the
 * choice in a MigrationSelectedSystemParameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElvoTor.Parameters.Migration;
using ElvoTor.UIModel.Migration;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Migration {
	public class ViewModelMigrationSystemList : ViewModelBase {

		#region Variables

		private ObservableCollection<MigrationSystemListItem> _dataItems = null;
		private MigrationSystemListItem _selectedSystem = null;

		#endregion

		#region Constructors

		public ViewModelMigrationSystemList() {}

		#endregion

		#region Functions

		

		#region ViewModelBase

		public override void DeferredConstructor() {
			
			this.CreateCommands();
			// The task is not awaited, so DataItems can still be null when DeferredConstructor
			// returns; CanSelectSystem allows for that.
			Task task = this.GetSystemList();
			this.DefineViewModelParameters();

		}

		public override void Dispose() {
			base.Dispose();
		}

		#endregion

		

		#region Property

		public ObservableCollection<MigrationSystemListItem> DataItems {
			get => _dataItems;
			set {
				_dataItems = value;
				base.Changed(nameof(DataItems));
			}
		}

		public MigrationSystemListItem SelectedSystem {
			get {
				if (_selectedSystem == null) {
					return null;
				}
				return _selectedSystem;
			}
			set {
				_selectedSystem = value;
				base.Changed(nameof(SelectedSystem));
			}
		}

		#endregion

		#region Private

		private Task GetSystemList() {
			return Task.Run(() => {

				try {

					// Without the parameter, an empty list is bound, so the select command stays
					// disabled.
					if (!ParameterManager.ExistsParameter<MigrationShowBackupSystemListParameter>()) {
						this.DataItems = new ObservableCollection<MigrationSystemListItem>();
						return;
					}

					MigrationShowBackupSystemListParameter systemList = ParameterManager.GetParameter<MigrationShowBackupSystemListParameter>();
					this.DataItems = systemList.Systems;
				}
				catch {
					base.MessageDialogManager.ShowError(base.LanguageManager["ViewMigrationSystemListErrorEtrievingSystems"]);
				}

			});
		}

		private void DefineViewModelParameters() {
			this.CloseVisible = true;
		}

		#endregion

		#region Commands

		public ICommand SelectSystemCommand { get; private set; }

		public void CreateCommands() {
			this.SelectSystemCommand = new RelayCommand(new Action<object>(this.OnSelectSystem), new Func<object, bool>(this.CanSelectSystem));
			this.CloseViewCommand = new RelayCommand(new Action<object>(this.OnCloseView));
		}

		private void OnCloseView(object param) {
			this.ViewManager.CloseView(this.ViewID);
		}

		/// <summary>
		/// Returns false if the list is null or empty, or if nothing is selected.
		/// </summary>
		private bool CanSelectSystem(object param) {

			if (this.DataItems == null) { return false; }
			if (this.DataItems.Count <= 0) { return false; }
			if (this.SelectedSystem == null) { return false; }

			return true;

		}

		private void OnSelectSystem(object param) {
			
			// Checks again in case the command is run without CanExecute being consulted.
			if (!this.CanSelectSystem(param)) { return; }

			// Hands the chosen item back to the caller before the view closes.
			ParameterManager.AddParameter(new MigrationSelectedSystemParameter(this.SelectedSystem));
			
			ViewManager.CloseView(ViewID);

		}

		#endregion

		#endregion

	}

}

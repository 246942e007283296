/*
 * Lets the user pick which of a person's phone numbers to use during migration. The view model
 * loads the person and the candidate numbers from a MigrationSelectPersonPhoneParameter, binds one
 * checkbox flag per phone type, and on confirmation sends the chosen MigratePhoneType and the
 * ApplyForAll flag back through a MigrationSelectedPersonPhoneParameter before closing.
 */
using System;
using System.Windows.Input;
using ElvoTor.Parameters.Migration;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Migration {
	public class ViewModelMigrationSelectPhone : ViewModelBase {

		#region Variables

		/// <summary>
		/// One flag per phone type; OnSelectPhone reads them to decide the result.
		/// </summary>
		private bool _organizationChecked = false;
		private bool _workChecked = false;
		private bool _work2Checked = false;
		private bool _mobileChecked = false;
		private bool _particularChecked = false;
		private bool _extensionChecked = false;
		private bool _systemChecked = false;
		/// <summary>
		/// Returned with the chosen type so the caller can reuse the choice.
		/// </summary>
		private bool _applyForAll = false;

		/// <summary>
		/// Display values copied from the incoming parameter; their setters raise no change
		/// notification.
		/// </summary>
		private string _organization = null;
		private string _work = null;
		private string _work2 = null;
		private string _mobile = null;
		private string _particular = null;
		private string _extension = null;
		private string _system = null;

		private string _personName = null;
		private string _personNumber = null;

		#endregion

		#region Constructors

		public ViewModelMigrationSelectPhone() {}

		#endregion

		#region Functions

		

		#region ViewModelBase

		public override void DeferredConstructor() {

			// Commands are created before the properties are loaded from the parameter.
			CreateCommands();
			CreateProperties();

			DefineViewModelParameters();

		}

		public override void Dispose() {
			base.Dispose();
		}

		#endregion

		

		#region Property

		public bool OrganizationChecked {
			get => _organizationChecked;
			set {
				_organizationChecked = value;
				base.Changed(nameof(OrganizationChecked));
			}
		}

		public bool WorkChecked {
			get => _workChecked;
			set {
				_workChecked = value;
				base.Changed(nameof(WorkChecked));
			}
		}

		public bool Work2Checked {
			get => _work2Checked;
			set {
				_work2Checked = value;
				base.Changed(nameof(Work2Checked));
			}
		}

		public bool MobileChecked {
			get => _mobileChecked;
			set {
				_mobileChecked = value;
				base.Changed(nameof(MobileChecked));
			}
		}

		public bool ParticularChecked {
			get => _particularChecked;
			set {
				_particularChecked = value;
				base.Changed(nameof(ParticularChecked));
			}
		}

		public bool ExtensionChecked {
			get => _extensionChecked;
			set {
				_extensionChecked = value;
				base.Changed(nameof(ExtensionChecked));
			}
		}

		public bool SystemChecked {
			get => _systemChecked;
			set {
				_systemChecked = value;
				base.Changed(nameof(SystemChecked));
			}
		}

		public bool ApplyForAll {
			get => _applyForAll;
			set {
				_applyForAll = value;
				base.Changed(nameof(ApplyForAll));
			}
		}

		public string Organization {
			get => _organization;
			set => _organization = value;
		}

		public string Work {
			get => _work;
			set => _work = value;
		}

		public string Work2 {
			get => _work2;
			set => _work2 = value;
		}

		public string Mobile {
			get => _mobile;
			set => _mobile = value;
		}

		public string Particular {
			get => _particular;
			set => _particular = value;
		}

		public string Extension {
			get => _extension;
			set => _extension = value;
		}

		public string System {
			get => _system;
			set => _system = value;
		}

		public string PersonName {
			get => _personName;
			set => _personName = value;
		}

		public string PersonNumber {
			get => _personNumber;
			set => _personNumber = value;
		}

		#endregion

		#region Private

		private void CreateProperties() {
			
			// Sets the field directly, so Organization is preselected without raising Changed.
			_organizationChecked = true;

			// Expects a MigrationSelectPersonPhoneParameter to have been added before this view
			// opens; ExistsParameter is not checked here.
			MigrationSelectPersonPhoneParameter parameter = ParameterManager.GetParameter<MigrationSelectPersonPhoneParameter>();

			Organization = parameter.Organization;
			Work = parameter.Work;
			Work2 = parameter.Work2;
			Mobile = parameter.Mobile;
			Particular = parameter.Particular;
			Extension = parameter.Extension;
			System = parameter.System;

			PersonName = parameter.PersonName;
			PersonNumber = parameter.PersonNumber;

		}

		private void DefineViewModelParameters() {

			this.CloseVisible = true;

		}

		#endregion

		#region Commands

		public ICommand SelectPhoneCommand { get; private set; }

		public void CreateCommands() {
			this.SelectPhoneCommand = new RelayCommand(new Action<object>(this.OnSelectPhone));
			this.CloseViewCommand = new RelayCommand(new Action<object>(this.OnCloseView));
		}

		/// <summary>
		/// Closes without adding a MigrationSelectedPersonPhoneParameter, so cancelling leaves no
		/// selection for the caller.
		/// </summary>
		private void OnCloseView(object param) {
			this.ViewManager.CloseView(this.ViewID);
		}

		/// <summary>
		/// Checks run in a fixed order and each match overwrites type, so the last true flag wins:
		/// with Work and Mobile both checked, the result is Mobile. If no flag is set, the default
		/// stays Organization.
		/// </summary>
		private void OnSelectPhone(object param) {

			MigratePhoneType type = MigratePhoneType.Organization;

			if (OrganizationChecked) { type = MigratePhoneType.Organization; }
			if (WorkChecked) { type = MigratePhoneType.Work; }
			if (Work2Checked) { type = MigratePhoneType.Work2; }
			if (MobileChecked) { type = MigratePhoneType.Mobile; }
			if (ParticularChecked) { type = MigratePhoneType.Particular; }
			if (ExtensionChecked) { type = MigratePhoneType.Extension; }
			if (SystemChecked) { type = MigratePhoneType.System; }

			// The result goes back through ParameterManager, and only then does the view close.
			ParameterManager.AddParameter(new MigrationSelectedPersonPhoneParameter(type, ApplyForAll));
			
			ViewManager.CloseView(ViewID);

		}

		#endregion

		#endregion

	}

}

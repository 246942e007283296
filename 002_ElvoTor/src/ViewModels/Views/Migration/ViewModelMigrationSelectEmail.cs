using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;
using ElvoTor.Parameters.Migration;

namespace ElvoTor.ViewModels.Views.Migration
{
	/// <summary>
	/// View Model to select the e-mail [Select Email Modal]
	/// </summary>
	/// <seealso cref="ElvoTor.ViewModels.Bases.ViewModelBase" />
	public class ViewModelMigrationSelectEmail : ViewModelBase
	{
		#region Constructor

		public ViewModelMigrationSelectEmail()
		{
		}

		#endregion

		#region DeferredConstructor

		public override void DeferredConstructor()
		{
			CreateCommands();
			BindVariables();
			CreateViewVariables();
		}

		#endregion


		#region Dispose

		/// <summary>
		/// Adds nothing beyond the base disposal.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating wheter email 1 checkbox is checked.
		/// </summary>
		/// <value>
		///   <c>true</c> if [email1 checked]; otherwise, <c>false</c>.
		/// </value>
		public bool Email1Checked
		{
			get { return mEmail1Checked; }
			set
			{
				mEmail1Checked = value;
				Changed(nameof(Email1Checked));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating wheter email 2 checkbox is checked.
		/// </summary>
		/// <value>
		///   <c>true</c> if [email2 checked]; otherwise, <c>false</c>.
		/// </value>
		public bool Email2Checked
		{
			get { return mEmail2Checked; }
			set
			{
				mEmail2Checked = value;
				Changed(nameof(Email2Checked));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating wheter email 3 checkbox is checked.
		/// </summary>
		/// <value>
		///   <c>true</c> if [email3 checked]; otherwise, <c>false</c>.
		/// </value>
		public bool Email3Checked
		{
			get { return mEmail3Checked; }
			set
			{
				mEmail3Checked = value;
				Changed(nameof(Email3Checked));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether apply to all address import for each person in table log.
		/// </summary>
		/// <value>
		///   <c>true</c> if [apply for all]; otherwise, <c>false</c>.
		/// </value>
		public bool ApplyForAll
		{
			get { return mApplyForAll; }
			set
			{
				mApplyForAll = value;
				Changed(nameof(ApplyForAll));
			}
		}

		/// <summary>
		/// Gets or sets the email 1.
		/// </summary>
		/// <value>
		/// The email 1.
		/// </value>
		public string Email1
		{
			get { return mEmail1; }
			set { mEmail1 = value; }
		}

		/// <summary>
		/// Gets or sets the email 2.
		/// </summary>
		/// <value>
		/// The email 2.
		/// </value>
		public string Email2
		{
			get { return mEmail2; }
			set { mEmail2 = value; }
		}

		/// <summary>
		/// Gets or sets the email 3.
		/// </summary>
		/// <value>
		/// The email 3.
		/// </value>
		public string Email3
		{
			get { return mEmail3; }
			set { mEmail3 = value; }
		}

		/// <summary>
		/// Gets or sets the name of the person.
		/// </summary>
		/// <value>
		/// The name of the person.
		/// </value>
		public string PersonName
		{
			get { return mPersonName; }
			set { mPersonName = value; }
		}

		/// <summary>
		/// Gets or sets the person number.
		/// </summary>
		/// <value>
		/// The person number.
		/// </value>
		public string PersonNumber
		{
			get { return mPersonNumber; }
			set { mPersonNumber = value; }
		}

		#endregion

		#region Variables

		/// <summary>
		/// The email1 checked
		/// </summary>
		private bool mEmail1Checked;

		/// <summary>
		/// The email2 checked
		/// </summary>
		private bool mEmail2Checked;

		/// <summary>
		/// The email3 checked
		/// </summary>
		private bool mEmail3Checked;

		/// <summary>
		/// The ApplyForAll
		/// </summary>
		private bool mApplyForAll;

		/// <summary>
		/// The email1
		/// </summary>
		private string mEmail1;

		/// <summary>
		/// The email2
		/// </summary>
		private string mEmail2;

		/// <summary>
		/// The email3
		/// </summary>
		private string mEmail3;

		/// <summary>
		/// The person name
		/// </summary>
		private string mPersonName;

		/// <summary>
		/// The person number
		/// </summary>
		private string mPersonNumber;

		/// <summary>
		/// Gets or sets the select email command.
		/// </summary>
		/// <value>
		/// The select email command.
		/// </value>
		public ICommand SelectEmailCommand { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Binds the variables.
		/// </summary>
		private void BindVariables()
		{
			// The first e-mail is preselected; the backing field is set directly, so no change
			// notification is raised at this point.
			mEmail1Checked = true;

			// The caller must have added a MigrationSelectPersonEmailParameter before opening this
			// dialog; otherwise the next lines dereference a missing parameter.
			MigrationSelectPersonEmailParameter migrationSelectPersonEmailParameter = ParameterManager.GetParameter<MigrationSelectPersonEmailParameter>();

			Email1 = migrationSelectPersonEmailParameter.Email1;
			Email2 = migrationSelectPersonEmailParameter.Email2;
			Email3 = migrationSelectPersonEmailParameter.Email3;
			PersonName = migrationSelectPersonEmailParameter.PersonName;
			PersonNumber = migrationSelectPersonEmailParameter.PersonNumber;
		}

		/// <summary>
		/// Create view the variables.
		/// </summary>
		private void CreateViewVariables()
		{
			CloseVisible = true;
		}

		#endregion

		#region Commands

		/// <summary>
		/// Create the commands for this ViewModel included command to close view
		/// </summary>
		private void CreateCommands()
		{
			this.SelectEmailCommand = new RelayCommand(SelectEmailCommandExecuted);
			this.CloseViewCommand = new RelayCommand(CloseViewCommandExecuted);
		}

		/// <summary>
		/// Commands the close view [Close modal].
		/// </summary>
		/// <param name="obj">The object.</param>
		private void CloseViewCommandExecuted(object obj)
		{
			ViewManager.CloseView(this.ViewID);
		}

		/// <summary>
		/// Selects the email command.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void SelectEmailCommandExecuted(object obj)
		{
			// Defaults to Email1 when no box is checked. When several are checked the last one
			// wins, in the order Email3, then Email2, then Email1.
			MigrateEmailType migrationEmailType = MigrateEmailType.Email1;

			if (Email1Checked)
				migrationEmailType = MigrateEmailType.Email1;

			if (Email2Checked)
				migrationEmailType = MigrateEmailType.Email2;

			if (Email3Checked)
				migrationEmailType = MigrateEmailType.Email3;

			//Add parameter with email being selected
			ParameterManager.AddParameter(new MigrationSelectedPersonEmailParameter(migrationEmailType, ApplyForAll));

			//Close View Select Email
			ViewManager.CloseView(this.ViewID);
		}

		#endregion
	}
}

using System;
using System.Windows.Input;

using ElvoTor.ViewModels.Bases;
using ElvoTor.Utils.Commands;
using ElvoTor.Parameters.Migration;
using ElvoTor.Types.MigrateImportRestore;


namespace ElvoTor.ViewModels.Views.Migration
{
	/// <summary>
	/// View Model to select the Address [SelectAddress Modal] of Person on Import Wizard Logs List [Migration]
	/// </summary>
	/// <seealso cref="ElvoTor.ViewModels.Bases.ViewModelBase" />
	public class ViewModelMigrationSelectAddress : ViewModelBase
	{
		#region Constructor

		public ViewModelMigrationSelectAddress()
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

		public override void Dispose()
		{
			base.Dispose();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether user check to work address.
		/// </summary>
		/// <value>
		///   <c>true</c> if [work checked]; otherwise, <c>false</c>.
		/// </value>
		public bool WorkChecked
		{
			get { return mWorkChecked; }
			set
			{
				mWorkChecked = value;
				Changed(nameof(WorkChecked));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether user check to particular address.
		/// </summary>
		/// <value>
		///   <c>true</c> if [particular checked]; otherwise, <c>false</c>.
		/// </value>
		public bool ParticularChecked
		{
			get { return mParticularChecked; }
			set
			{
				mParticularChecked = value;
				Changed(nameof(ParticularChecked));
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
		/// Gets or sets the street work.
		/// </summary>
		/// <value>
		/// The street work.
		/// </value>
		public string StreetWork
		{
			get { return mStreetWork; }
			set { mStreetWork = value; }
		}

		/// <summary>
		/// Gets or sets the city work.
		/// </summary>
		/// <value>
		/// The city work.
		/// </value>
		public string CityWork
		{
			get { return mCityWork; }
			set { mCityWork = value; }
		}

		/// <summary>
		/// Gets or sets the state work.
		/// </summary>
		/// <value>
		/// The state work.
		/// </value>
		public string StateWork
		{
			get { return mStateWork; }
			set { mStateWork = value; }
		}

		/// <summary>
		/// Gets or sets the zip code work.
		/// </summary>
		/// <value>
		/// The zip code work.
		/// </value>
		public string ZipCodeWork
		{
			get { return mZipCodeWork; }
			set { mZipCodeWork = value; }
		}

		/// <summary>
		/// Gets or sets the country work.
		/// </summary>
		/// <value>
		/// The country work.
		/// </value>
		public string CountryWork
		{
			get { return mCountryWork; }
			set { mCountryWork = value; }
		}


		/// <summary>
		/// Gets or sets the street particular.
		/// </summary>
		/// <value>
		/// The street particular.
		/// </value>
		public string StreetParticular
		{
			get { return mStreetParticular; }
			set { mStreetParticular = value; }
		}

		/// <summary>
		/// Gets or sets the city particular.
		/// </summary>
		/// <value>
		/// The city particular.
		/// </value>
		public string CityParticular
		{
			get { return mCityParticular; }
			set { mCityParticular = value; }
		}

		/// <summary>
		/// Gets or sets the state particular.
		/// </summary>
		/// <value>
		/// The state particular.
		/// </value>
		public string StateParticular
		{
			get { return mStateParticular; }
			set { mStateParticular = value; }
		}

		/// <summary>
		/// Gets or sets the zip code particular.
		/// </summary>
		/// <value>
		/// The zip code particular.
		/// </value>
		public string ZipCodeParticular
		{
			get { return mZipCodeParticular; }
			set { mZipCodeParticular = value; }
		}

		/// <summary>
		/// Gets or sets the country particular.
		/// </summary>
		/// <value>
		/// The country particular.
		/// </value>
		public string CountryParticular
		{
			get { return mCountryParticular; }
			set { mCountryParticular = value; }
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
		/// The work checked
		/// </summary>
		private bool mWorkChecked;

		/// <summary>
		/// The particular checked
		/// </summary>
		private bool mParticularChecked;

		/// <summary>
		/// The ApplyForAll
		/// </summary>
		private bool mApplyForAll;

		/// <summary>
		/// The street work
		/// </summary>
		private string mStreetWork;

		/// <summary>
		/// The city work
		/// </summary>
		private string mCityWork;

		/// <summary>
		/// The state work
		/// </summary>
		private string mStateWork;

		/// <summary>
		/// The zip code work
		/// </summary>
		private string mZipCodeWork;

		/// <summary>
		/// The country work
		/// </summary>
		private string mCountryWork;

		/// <summary>
		/// The street particular
		/// </summary>
		private string mStreetParticular;

		/// <summary>
		/// The city particular
		/// </summary>
		private string mCityParticular;

		/// <summary>
		/// The state particular
		/// </summary>
		private string mStateParticular;

		/// <summary>
		/// The zip code particular
		/// </summary>
		private string mZipCodeParticular;

		/// <summary>
		/// The country particular
		/// </summary>
		private string mCountryParticular;

		/// <summary>
		/// The person name
		/// </summary>
		private string mPersonName;

		/// <summary>
		/// The person number
		/// </summary>
		private string mPersonNumber;

		/// <summary>
		/// Gets or sets the select address command.
		/// </summary>
		/// <value>
		/// The select address command.
		/// </value>
		public ICommand SelectAddressCommand { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Bind the variables in this ViewModel
		/// </summary>
		private void BindVariables()
		{
			mWorkChecked = true;

			// The caller must have added a MigrationSelectPersonAddressParameter before opening
			// this dialog.
			MigrationSelectPersonAddressParameter migrationSelectPersonAddressParameter = ParameterManager.GetParameter<MigrationSelectPersonAddressParameter>();

			CityParticular = migrationSelectPersonAddressParameter.ParticularCity;
			// Street values may span several lines; newlines are replaced with spaces so each
			// street is shown on a single line. Both street values must be non-null, or Replace
			// throws.
			StreetParticular = migrationSelectPersonAddressParameter.ParticularStreet.Replace(Environment.NewLine, " ");
			StateParticular = migrationSelectPersonAddressParameter.ParticularState;
			ZipCodeParticular = migrationSelectPersonAddressParameter.ParticularZipCode;
			CountryParticular = migrationSelectPersonAddressParameter.ParticularCountry;

			CityWork = migrationSelectPersonAddressParameter.WorkCity;
			StreetWork = migrationSelectPersonAddressParameter.WorkStreet.Replace(Environment.NewLine, " ");
			StateWork = migrationSelectPersonAddressParameter.WorkState;
			ZipCodeWork = migrationSelectPersonAddressParameter.WorkZipCode;
			CountryWork = migrationSelectPersonAddressParameter.WorkCountry;

			PersonName = migrationSelectPersonAddressParameter.PersonName;
			PersonNumber = migrationSelectPersonAddressParameter.PersonNumber;
		}

		/// <summary>
		/// Create the view the variables.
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
			this.SelectAddressCommand = new RelayCommand(SelectAdressCommandExecuted);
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
		/// Selects the adress command.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void SelectAdressCommandExecuted(object obj)
		{
			// Defaults to Work when neither box is checked; Particular wins if both are checked.
			MigrateAddressType migrationAddressType = MigrateAddressType.Work;

			if (WorkChecked)
				migrationAddressType = MigrateAddressType.Work;

			if (ParticularChecked)
				migrationAddressType = MigrateAddressType.Particular;

			//Add parameter with address being selected
			ParameterManager.AddParameter(new MigrationSelectedPersonAddressParameter(migrationAddressType, ApplyForAll));

			//Close View Select Address
			ViewManager.CloseView(this.ViewID);
		}

		#endregion
	}
}

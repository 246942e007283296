/*
 * Shows the result of an import: the view model reads the issue list and imported count from a
 * ShowImportReportIssuesParameter, if one was registered, and exposes them for binding along with
 * a close command. DeferredConstructor does the setup in this order: commands, close visibility,
 * then the data.
 */
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore {
	
	public class ViewModelImportReport : ViewModelBase {
		
		#region Constructors

		public ViewModelImportReport() {}

		#endregion

		#region Functions



		#region ViewModelBase

		/// <summary>
		/// Until this runs, Issues is null, so reading IssuesCount earlier would throw.
		/// </summary>
		public override void DeferredConstructor() {

			CreateCommands();
			DefineViewModelParameters();

			CreateProperties();

		}

		#endregion



		#region Property

		private ObservableCollection<FileFormatsImportIssue> _issues;
		/// <summary>
		/// Neither this setter nor the ImportedCount setter calls Changed, so bound views only see
		/// values already set when they read them.
		/// </summary>
		public ObservableCollection<FileFormatsImportIssue> Issues {
			get {return _issues;}
			set {_issues = value;}
		}

		private int _importedCount;
		public int ImportedCount {
			get {return _importedCount;}
			set {_importedCount = value;}
		}

		public int IssuesCount {
			get {
				return Issues.Count;
			}
		}
		
		private void DefineViewModelParameters() {
			this.CloseVisible = true;
		}

		private void CreateProperties() {
			// Starts empty, so without the parameter IssuesCount is 0 and ImportedCount stays 0.
			Issues = new ObservableCollection<FileFormatsImportIssue>();
			if (ParameterManager.ExistsParameter<ShowImportReportIssuesParameter>()) {

				ShowImportReportIssuesParameter parameters = ParameterManager.GetParameter<ShowImportReportIssuesParameter>();
				// Takes the parameter's own collection object rather than copying its items.
				Issues = parameters.Issues.Issues;
				ImportedCount = parameters.Issues.ImportedCount;

			}
		}

		#endregion

		#region Commands

		private void CreateCommands() {
			CloseViewCommandParams = new CloseViewCommandParams(ViewID);
		}
		#endregion

		#endregion

	}

}

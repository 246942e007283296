using ElvoTor.DataModel.Sizes;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Windows.Input;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Managers.Views.Commands;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore {
	public class ViewModelSupportCode : ViewModelBase {

		#region Constructors

		public ViewModelSupportCode() {
			
		}

		#endregion

		#region Functions



		#region ViewModelBase

		public override void DeferredConstructor() {

			CreateCommands();
			CreateProperties();

			DefineViewModelParameters();

		}

		public override void Dispose() {}

		#endregion



		#region Property

		private String _firstHalf = "";
		public String FirstHalf {
			get => _firstHalf;
			set {

				value = value.ToUpper().Replace("-", "");
				
				if (value.Length == 9) {
					value = value.Remove(4, 1);
				}
				
				if (value.Length == 8) {
					SecondHalf = value.Substring(4, 4);
					value = value.Substring(0, 4);
				}

				if (value.Length > DataModelSizes.ImportExport.SupportCodeHalf) {
					return;
				}

				_firstHalf = value;
				base.Changed(nameof(FirstHalf));
			}
		}

		private String _secondHalf = "";
		public String SecondHalf {
			get => _secondHalf;
			set {

				if (value.Length > DataModelSizes.ImportExport.SupportCodeHalf) {
					return;
				}

				_secondHalf = value.ToUpper();
				base.Changed(nameof(SecondHalf));
			}
		}

		private String _generatedCode = "";
		public String GeneratedCode {
			get => _generatedCode;
			set {
				_generatedCode = value;
				base.Changed(nameof(GeneratedCode));
			}
		}
		
		private void CreateProperties() {

			String driveLetter = System.IO.DriveInfo.GetDrives()[0].RootDirectory.ToString().Substring(0, 1);
			ManagementObject dsk = new ManagementObject(@"win32_logicaldisk.deviceid=""" + driveLetter + @":""");
			dsk.Get();
			string volumeSerial = dsk["VolumeSerialNumber"].ToString();

			char[] charArray = volumeSerial.ToCharArray();
			char[] newCharArray = new char[volumeSerial.Length];

			newCharArray[0] = charArray[3];
			newCharArray[1] = charArray[7];
			newCharArray[2] = charArray[4];
			newCharArray[3] = charArray[0];
			newCharArray[4] = charArray[5];
			newCharArray[5] = charArray[2];
			newCharArray[6] = charArray[1];
			newCharArray[7] = charArray[6];

			GeneratedCode = new String(newCharArray).Insert(4, "-");
		}

		private void DefineViewModelParameters() {
			this.CloseVisible = true;
		}

		#endregion



		#region Commands

		public ICommand ConfirmCodeCommand {get; set;}

		private void CreateCommands() {

			CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);

			ConfirmCodeCommand = new RelayCommand(new Action<object>(ExecuteConfirmCode), new Func<object, bool>(CanExecuteConfirmCode));
			this.CloseViewCommand = new RelayCommand(new Action<object>(this.OnCloseView));
		}

		public void OnCloseView(object data) {
			
			CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
			ParameterManager.AddParameter(new SupportCodeParameter(false));

			new CloseViewCommand().Execute(CloseViewCommandParams);

		}

		private bool CanExecuteConfirmCode(object param){

			if(String.IsNullOrEmpty(FirstHalf) || String.IsNullOrEmpty(SecondHalf))
				return false;

			return true;

		}

		private void ExecuteConfirmCode(object parameters) {
			
			String insertCode = FirstHalf + SecondHalf;
			char[] charArray = GeneratedCode.Replace("-", "").ToCharArray();
			char[] newCharArray = new char[GeneratedCode.Length - 1];

			newCharArray[0] = charArray[3];
			newCharArray[1] = charArray[6];
			newCharArray[2] = charArray[5];
			newCharArray[3] = charArray[0];
			newCharArray[4] = charArray[2];
			newCharArray[5] = charArray[4];
			newCharArray[6] = charArray[7];
			newCharArray[7] = charArray[1];

			for(int i = 0; i < newCharArray.Length; i++)
			{

				int value = int.Parse(newCharArray[i].ToString(), System.Globalization.NumberStyles.HexNumber);
				value = 15 - value;

				newCharArray[i] = Convert.ToChar(value.ToString("X"));
			}

			if(new String(newCharArray) != insertCode){

				MessageDialogManager.ShowInformation(LanguageManager["ViewSupportCodeIncorrectCode"]);
				return;
			}

			ParameterManager.AddParameter(new SupportCodeParameter(true));
			ViewManager.CloseView(ViewID);

		}

		#endregion

		#endregion

	}

}

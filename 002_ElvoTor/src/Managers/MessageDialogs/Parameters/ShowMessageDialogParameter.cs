/*
 * Bundles what is needed to show a message dialog: the target view ID, which is handed to
 * ParameterBase, the dialog type, its text, its buttons and a hidden shortcut. All values are
 * fixed once the object is constructed.
 */
using ElvoTor.Managers.MessageDialogs.DataModel;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Others;

namespace ElvoTor.Managers.MessageDialogs.Parameters {

	public class ShowMessageDialogParameter : ParameterBase {

		public ShowMessageDialogParameter(string viewID, MessageDialogType dialogType, string dialogText, MessageDialogButtons buttons) : base(viewID) {
			DialogType = dialogType;
			DialogText = dialogText;
			Buttons = buttons;
			// Without an explicit shortcut the dialog gets HiddenShortcut.None.
			HiddenShortcut = HiddenShortcut.None;
		}

		public ShowMessageDialogParameter(string viewID, MessageDialogType dialogType, string dialogText, MessageDialogButtons buttons, HiddenShortcut hiddenShortcut) : base(viewID) {
			DialogType = dialogType;
			DialogText = dialogText;
			Buttons = buttons;
			HiddenShortcut = hiddenShortcut;
		}

		public MessageDialogType DialogType { get; private set; }

		public string DialogText { get; private set; }

		public MessageDialogButtons Buttons { get; private set; }

		public HiddenShortcut HiddenShortcut { get; private set; }
	}

}

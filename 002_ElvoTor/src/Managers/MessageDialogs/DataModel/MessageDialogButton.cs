/*
 * Holds one message dialog button: which kind of button it is and whether it should take keyboard
 * focus.
 */
using ElvoTor.Managers.MessageDialogs.Types;

namespace ElvoTor.Managers.MessageDialogs.DataModel {

	public class MessageDialogButton {

		public MessageDialogButton(MessageDialogButtonType buttonType) {
			ButtonType = buttonType;
		}

		public MessageDialogButtonType ButtonType { get; set; }

		public bool IsFocused { get; set; }
	}

}

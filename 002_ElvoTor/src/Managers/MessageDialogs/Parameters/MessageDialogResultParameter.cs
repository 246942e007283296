/*
 * Carries the button type that closed a message dialog, optionally with an id handed to
 * ParameterBase; the result cannot be changed after construction.
 */
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Managers.MessageDialogs.Parameters {

	public class MessageDialogResultParameter : ParameterBase {

		public MessageDialogResultParameter(MessageDialogButtonType resultButton) {
			ResultButton = resultButton;
		}

		public MessageDialogResultParameter(string id, MessageDialogButtonType resultButton) : base(id) {
			ResultButton = resultButton;
		}

		public MessageDialogButtonType ResultButton { get; private set; }
	}

}

/*
 * Builds the ordered list of buttons a message dialog shows and marks one of them as focused. Each
 * constructor creates the list and a set of types, inserts the buttons in argument order, then
 * focuses the default button, so the default must already be in the set when focus is set.
 * Inserting the same type twice, or focusing a type that was never inserted, throws
 * ArgumentException.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.Managers.MessageDialogs.Types;

namespace ElvoTor.Managers.MessageDialogs.DataModel {

	public class MessageDialogButtons {

		//******************************************************************
		// fields
		//******************************************************************

		private ObservableCollection<MessageDialogButton> _Buttons; // Value
		/// <summary>
		/// Mirrors the types held in _Buttons so the duplicate and membership checks need no scan;
		/// only _Buttons keeps the insertion order.
		/// </summary>
		private HashSet<MessageDialogButtonType> _ButtonTypes; // Set


		//******************************************************************
		// constructors
		//******************************************************************

		public MessageDialogButtons() {
			_Buttons = new ObservableCollection<MessageDialogButton>();
			_ButtonTypes = new HashSet<MessageDialogButtonType>();
		}

		/// <summary>
		/// An empty array inserts nothing, so FocusButton then throws because defaultButton is not
		/// in the set.
		/// </summary>
		public MessageDialogButtons(MessageDialogButtonType[] buttons, MessageDialogButtonType defaultButton) {
			_Buttons = new ObservableCollection<MessageDialogButton>();
			_ButtonTypes = new HashSet<MessageDialogButtonType>();

			foreach (var button in buttons) {
				InsertButton(button);
			}

			FocusButton(defaultButton);
		}

		/// <summary>
		/// With a single button, that button is always the focused one.
		/// </summary>
		public MessageDialogButtons(MessageDialogButtonType button1) {
			_Buttons = new ObservableCollection<MessageDialogButton>();
			_ButtonTypes = new HashSet<MessageDialogButtonType>();

			InsertButton(button1);

			FocusButton(button1);
		}

		/// <summary>
		/// For example, (OK, Cancel, Cancel) shows OK then Cancel with Cancel focused, while (OK,
		/// OK, Cancel) throws on the second insert.
		/// </summary>
		public MessageDialogButtons(MessageDialogButtonType button1, MessageDialogButtonType button2, MessageDialogButtonType defaultButton) {
			_Buttons = new ObservableCollection<MessageDialogButton>();
			_ButtonTypes = new HashSet<MessageDialogButtonType>();

			InsertButton(button1);
			InsertButton(button2);

			FocusButton(defaultButton);
		}

		public MessageDialogButtons(MessageDialogButtonType button1, MessageDialogButtonType button2, MessageDialogButtonType button3, MessageDialogButtonType defaultButton) {
			_Buttons = new ObservableCollection<MessageDialogButton>();
			_ButtonTypes = new HashSet<MessageDialogButtonType>();

			InsertButton(button1);
			InsertButton(button2);
			InsertButton(button3);

			FocusButton(defaultButton);
		}


		//******************************************************************
		// properties
		//******************************************************************

		public ObservableCollection<MessageDialogButton> Buttons {
			get { return _Buttons; }
		}


		//******************************************************************
		// private methods
		//******************************************************************

		/// <summary>
		/// 指定したボタンを表示リストに挿入する。
		/// </summary>
		private void InsertButton(MessageDialogButtonType buttonType) {

			// The set is checked before either collection changes, so a rejected duplicate leaves
			// both unchanged.
			if (_ButtonTypes.Contains(buttonType)) {
				throw new System.ArgumentException();
			}

			_ButtonTypes.Add(buttonType);
			_Buttons.Add(new MessageDialogButton(buttonType));
		}

		/// <summary>
		/// 指定したボタンのフォーカスを有効にする。
		/// </summary>
		private void FocusButton(MessageDialogButtonType buttonType) {

			if (!_ButtonTypes.Contains(buttonType)) {
				throw new System.ArgumentException();
			}

			// GetButton finds a match here because the set check above passed, and within this
			// class a type enters the set only together with its button in InsertButton.
			GetButton(buttonType).IsFocused = true;
		}

		/// <summary>
		/// 指定したボタンの設定を取得する。
		/// </summary>
		private MessageDialogButton GetButton(MessageDialogButtonType buttonType) {

			foreach (var button in _Buttons) {
				if (button.ButtonType == buttonType) {
					return button;
				}
			}

			return null;
		}
	}

}

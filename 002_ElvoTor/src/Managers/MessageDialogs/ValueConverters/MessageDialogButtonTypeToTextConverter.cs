/*
 * Turns a MessageDialogButtonType into the button's caption for a WPF binding by looking up a
 * fixed language key, such as BUTTON_OK, in the language manager. Button types without a case give
 * an empty string, and converting back always gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.MessageDialogs.ValueConverters {

	public class MessageDialogButtonTypeToTextConverter : IValueConverter {

		//******************************************************************
		// private properties
		//******************************************************************

		private static ILanguageManager LanguageManager { get; } = ServiceLocator.Current.GetService<ILanguageManager>();


		//******************************************************************
		// public methods
		//******************************************************************

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

			// Unboxing throws if value is null or of an incompatible type, so the binding source
			// must supply a MessageDialogButtonType.
			var buttonType = (MessageDialogButtonType)value;

			switch (buttonType) {

				case MessageDialogButtonType.OK:
					return LanguageManager["BUTTON_OK"];

				case MessageDialogButtonType.Cancel:
					return LanguageManager["BUTTON_CANCEL"];

				case MessageDialogButtonType.Yes:
					return LanguageManager["BUTTON_YES"];

				case MessageDialogButtonType.No:
					return LanguageManager["BUTTON_NO"];

				case MessageDialogButtonType.Continue:
					return LanguageManager["BUTTON_CONTINUE"];

				case MessageDialogButtonType.Retry:
					return LanguageManager["BUTTON_RETRY"];

				case MessageDialogButtonType.Select:
					return LanguageManager["BUTTON_SELECT"];

				case MessageDialogButtonType.KeepSchedule:
					return LanguageManager["BUTTON_KEEP_SCHEDULE"];

				case MessageDialogButtonType.UpdateFromKey:
					return LanguageManager["BUTTON_UPDATE_FROM_KEY"];

			}

			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return null;
		}
	}

}

/*
 * Turns a MessageDialogType into a localized dialog title for a WPF binding, using one language
 * key per type, such as MESSAGE_DIALOG_TITLE_ERROR. Types without a case give an empty string, and
 * converting back always gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.MessageDialogs.ValueConverters {

	public class MessageDialogTypeToTextConverter : IValueConverter {

		//******************************************************************
		// private properties
		//******************************************************************

		private static ILanguageManager LanguageManager {
			// Runs on every access, so each Convert call queries ServiceLocator anew; if no
			// ILanguageManager is registered yet, a new LanguageManager is registered first, so
			// the lookup does not depend on other code having registered one.
			get {
				if (ServiceLocator.Current.GetService<ILanguageManager>() == null) {
					ServiceLocator.Current.RegisterService<ILanguageManager>(new LanguageManager());
				}

				// The service is read back from the locator rather than the new instance being
				// returned, so callers get whatever the locator now holds.
				return ServiceLocator.Current.GetService<ILanguageManager>();
			}
		}


		//******************************************************************
		// public methods
		//******************************************************************

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

			// Unboxing throws when value is null or of an incompatible type.
			var dialogType = (MessageDialogType)value;

			switch (dialogType) {

				case MessageDialogType.Error:
					return LanguageManager["MESSAGE_DIALOG_TITLE_ERROR"];

				case MessageDialogType.Question:
					return LanguageManager["MESSAGE_DIALOG_TITLE_QUESTION"];

				case MessageDialogType.Information:
					return LanguageManager["MESSAGE_DIALOG_TITLE_INFORMATION"];

				case MessageDialogType.Warning:
					return LanguageManager["MESSAGE_DIALOG_TITLE_WARNING"];

				case MessageDialogType.UnderConstruction:
					return LanguageManager["MESSAGE_DIALOG_TITLE_UNDER_CONSTRUCTION"];

				case MessageDialogType.ReadOnlyMode:
					return LanguageManager["MESSAGE_DIALOG_TITLE_READONLY_MODE"];

				case MessageDialogType.ScheduleMismatch:
					return LanguageManager["MESSAGE_DIALOG_TITLE_SCHEDULE_MISMATCH"];

				case MessageDialogType.Demo:
					return LanguageManager["MESSAGE_DIALOG_TITLE_DEMO"];

			}

			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return null;
		}
	}

}

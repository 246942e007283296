/*
 * Picks the dialog text brush from the application resources: the demo brush for
 * MessageDialogType.Demo and the general brush for every other type. TryFindResource gives null
 * when a key is missing, and ConvertBack returns null.
 */
using ElvoTor.Managers.MessageDialogs.Types;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.Managers.MessageDialogs.ValueConverters {

	public class MessageDialogTypeToBrushConverter : IValueConverter {

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

			var dialogType = (MessageDialogType)value;

			if (dialogType == MessageDialogType.Demo) {
				return Application.Current.TryFindResource("Brush_MessageDialogText_Demo");
			}

			return Application.Current.TryFindResource("Brush_MessageDialogText_GENERAL");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return null;
		}
	}

}

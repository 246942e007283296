namespace ElvoTor.ValueConverters.Keys
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Types.Keys;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Shows the status of a key as text. The text is the language text "KEY_STATUS_" followed by the value's name; no value gives an
    /// empty text.
    /// </summary>
    public class KeyStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is KeyStatus))
                return "";

            return ServiceLocator.Current.GetService<ILanguageManager>()["KEY_STATUS_" + value];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

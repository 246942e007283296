namespace ElvoTor.ValueConverters.Keys
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Types.Keys;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Shows the validity mode of a key as text. The text is the language text "KEY_VALIDITY_MODE_" followed by the value's name; no value gives an
    /// empty text.
    /// </summary>
    public class KeyValidityTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is KeyValidityMode))
                return "";

            return ServiceLocator.Current.GetService<ILanguageManager>()["KEY_VALIDITY_MODE_" + value];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

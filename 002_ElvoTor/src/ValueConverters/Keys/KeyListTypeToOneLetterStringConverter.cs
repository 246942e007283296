namespace ElvoTor.ValueConverters.Keys
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using ElvoTor.DataModel.Lists.KeyList;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Shows the type of a key list row (key line, key group, mechanical or electronic key) as
    /// the one letter of the language text "KEY_LIST_TYPE_LETTER_" and the type's name; other
    /// types give an empty text.
    /// </summary>
    public class KeyListTypeToOneLetterStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is KeyListItemType) || (KeyListItemType)value == KeyListItemType.None || (KeyListItemType)value == KeyListItemType.DontCare)
                return "";

            return ServiceLocator.Current.GetService<ILanguageManager>()["KEY_LIST_TYPE_LETTER_" + value];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

namespace ElvoTor.ValueConverters.DateAndTime
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Shows a date and time as text, with seconds, in the culture given (else the current one). No date (null or DateTime.MinValue) gives an empty text.
    /// </summary>
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime) || (DateTime)value == DateTime.MinValue)
                return "";

            return ((DateTime)value).ToString("G", culture ?? CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

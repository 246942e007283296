namespace ElvoTor.ValueConverters.Keys
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;
    using ElvoTor.Types.Keys;

    /// <summary>
    /// Gives the text colour of a key by its status: broken and lost keys red, planned keys gray,
    /// the others black.
    /// </summary>
    public class KeyStatusToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value is KeyStatus ? (KeyStatus)value : KeyStatus.None)
            {
                case KeyStatus.Broken:
                case KeyStatus.Lost:
                    return Brushes.Red;
                case KeyStatus.Planned:
                    return Brushes.Gray;
                default:
                    return Brushes.Black;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

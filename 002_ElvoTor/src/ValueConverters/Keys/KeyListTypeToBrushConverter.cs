namespace ElvoTor.ValueConverters.Keys
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;
    using ElvoTor.DataModel.Lists.KeyList;

    /// <summary>
    /// Gives the colour of the type letter of a key list row: key lines black, key groups
    /// dark blue, mechanical keys dark goldenrod, electronic keys dark green.
    /// </summary>
    public class KeyListTypeToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value is KeyListItemType ? (KeyListItemType)value : KeyListItemType.None)
            {
                case KeyListItemType.KeyGroup:
                    return Brushes.DarkBlue;
                case KeyListItemType.MechanicalKey:
                    return Brushes.DarkGoldenrod;
                case KeyListItemType.ElectronicKey:
                    return Brushes.DarkGreen;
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

/*
 * Maps a key list item type to the brush used as its row background in reports. The brush is
 * looked up by resource key in the running WPF application's resources.
 */
using System.Windows.Media;
using ElvoTor.DataModel.Lists.KeyList;

namespace ElvoTor.Utils.Keys
{
    public class KeyUtils
    {
        public KeyUtils()
        {

        }

        /// <summary>
        /// Electronic and mechanical keys use different resources for Excel and PDF output, while
        /// key lines and key groups use one resource for both. Any other type returns null. A
        /// missing resource makes FindResource throw, and a resource that is not a SolidColorBrush
        /// fails the cast.
        /// </summary>
        public SolidColorBrush KeyTypeToBackgroundColorForReport(KeyListItemType keyListItemType, bool isExcel)
        {
            switch (keyListItemType)
            {
                case KeyListItemType.ElectronicKey:
                    if (isExcel)
                    {
                        return (SolidColorBrush)System.Windows.Application.Current.FindResource("elec_dynamic_key_report_converter");
                    }
                    return (SolidColorBrush)System.Windows.Application.Current.FindResource("elec_dynamic_key_report_converter_pdf");
                case KeyListItemType.KeyLine:
                    return (SolidColorBrush)System.Windows.Application.Current.FindResource("key_line_converter");
                case KeyListItemType.KeyGroup:
                    return (SolidColorBrush)System.Windows.Application.Current.FindResource("group_converter");
                case KeyListItemType.MechanicalKey:
                    if (isExcel)
                    {
                        return (SolidColorBrush)System.Windows.Application.Current.FindResource("mech_key_report_converter");
                    }
                    return (SolidColorBrush)System.Windows.Application.Current.FindResource("mech_key_report_converter_pdf");
            }

            return null;
        }
    }
}

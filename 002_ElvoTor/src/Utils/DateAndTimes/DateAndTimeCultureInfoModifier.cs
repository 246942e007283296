using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.DependencyInjection;
using System.Globalization;

namespace ElvoTor.Utils.DateAndTimes
{
    /// <summary>
    /// Gives a culture the date and time formats chosen in the configuration.
    /// </summary>
    public class DateAndTimeCultureInfoModifier
    {
        /// <summary>
        /// Sets the short date and time patterns of the culture from the configuration's date
        /// time settings.
        /// </summary>
        public void SetupCultureInfo(CultureInfo cultureInfo)
        {
            var settings = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings;

            cultureInfo.DateTimeFormat.ShortTimePattern = settings.TimeFormat == TimeFormatSetting.Hours12 ? "h:mm tt" : "HH:mm";

            switch (settings.DateFormat)
            {
                case DateFormatSetting.MMDDYYYY:
                    cultureInfo.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
                    break;
                case DateFormatSetting.YYYYMMDD:
                    cultureInfo.DateTimeFormat.ShortDatePattern = "yyyy/MM/dd";
                    break;
                default:
                    cultureInfo.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                    break;
            }
        }
    }
}

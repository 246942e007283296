using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    /// <summary>
    /// Maps job types to translated text for display.
    /// </summary>
    public static class JobConversions
    {
        /// <summary>
        /// The text of the language key JobType_ followed by the type's name.
        /// </summary>
        public static string JobTypeToString(JobType jobType)
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["JobType_" + jobType];
        }
    }
}

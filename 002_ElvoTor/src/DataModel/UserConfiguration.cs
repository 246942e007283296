/*
 * Holds one user's saved layout as three parts, for the lockchart, the C-Keys lockchart and the
 * lists, each created with the object and exposed read-only.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.UserConfiguration;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Per-user layout of the lockcharts and lists, kept between sessions.
    /// </summary>
    public class UserConfiguration : Entity
    {
        /// <summary>
        /// Readonly and created inline, so the three parts are never null and callers change them
        /// in place instead of replacing them.
        /// </summary>
        private readonly UserConfigurationLockchart _lockchart = new UserConfigurationLockchart();
        private readonly UserConfigurationCKeysLockchart _cKeysLockchart = new UserConfigurationCKeysLockchart();
        private readonly UserConfigurationLists _lists = new UserConfigurationLists();

        public UserConfiguration() : base()
        {
        }

        public UserConfigurationLockchart Lockchart
        {
            get { return _lockchart; }
        }

        public UserConfigurationCKeysLockchart CKeysLockchart
        {
            get { return _cKeysLockchart; }
        }

        public UserConfigurationLists Lists
        {
            get { return _lists; }
        }
    }
}

using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    /// <summary>
    /// Maps the types of the keys in possession to translated text for display.
    /// </summary>
    public static class KeysInPossessionConversions
    {
        /// <summary>
        /// The text of the language key KeysInPossessionListItemType_ followed by the type's name.
        /// </summary>
        public static string KeysInPossessionListItemTypeToString(KeysInPossessionListItemType itemType)
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()["KeysInPossessionListItemType_" + itemType];
        }
    }
}

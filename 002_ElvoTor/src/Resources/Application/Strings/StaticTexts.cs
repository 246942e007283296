/*
 * Gathers as constants the texts and language keys used by the lockchart actions, messages and
 * views, so callers refer to a constant instead of repeating the string. Most values repeat the
 * constant's name, while several hold words separated by spaces.
 */
namespace ElvoTor.Resources.Application.Strings
{
    /// <summary>
    /// Texts and language keys of the lockchart actions.
    /// </summary>
    public static class StaticTexts
    {
        public const string ActionLockchartApplyDynamicKeyAccessesStarted = "ActionLockchartApplyDynamicKeyAccessesStarted";
        /// <summary>
        /// Unlike most entries, this value is words with spaces rather than the constant's name;
        /// the other Action lockchart entries with spaces follow the same pattern.
        /// </summary>
        public const string ActionLockchartApplyOfflineDeltaFull = "Action lockchart apply offline delta full";
        public const string ActionLockchartApplyOfflineUsingDelta = "Action lockchart apply offline using delta";
        public const string ActionLockchartApplyProgress = "ActionLockchartApplyProgress";
        public const string ActionLockchartApplyProgress3 = "ActionLockchartApplyProgress3";
        public const string ActionLockchartApplyProgress4 = "ActionLockchartApplyProgress4";
        public const string ActionLockchartApplyProgressCounter = "ActionLockchartApplyProgressCounter";
        public const string ActionLockchartApplySendToKeyListDeleted = "Action lockchart apply send to key list deleted";
        public const string ActionLockchartAutofillChangingAccesses = "ActionLockchartAutofillChangingAccesses";
        public const string ActionLockchartAutofillChangingAccessesCounter = "ActionLockchartAutofillChangingAccessesCounter";
        public const string ActionLockchartAutofillChangingAccessesNoChange = "ActionLockchartAutofillChangingAccessesNoChange";
        public const string ActionLockchartEndApplyOffline = "Action lockchart end apply offline";
        public const string ActionLockchartStartApplyOffline = "Action lockchart start apply offline";
        public const string MessageCKeyInsufficientPermissions = "MessageCKeyInsufficientPermissions";
        public const string MessageChartEditKeyKeyWriteFailed = "MessageChartEditKeyKeyWriteFailed";
        public const string MessageChartEditKeyPinkWarning = "MessageChartEditKeyPinkWarning";
        /// <summary>
        /// The value leaves out the Title suffix of the name: it is ViewJobList, not
        /// ViewJobListTitle.
        /// </summary>
        public const string ViewJobListTitle = "ViewJobList";
        /// <summary>
        /// The name mentions DynamicKeysAccess, but the value is ViewLockchartReportSettings, so
        /// search for the value, not the name, to find where this key is used.
        /// </summary>
        public const string ViewLockchartDynamicKeysAccessReportSettings = "ViewLockchartReportSettings";
        public const string ViewProgressPleaseWait = "ViewProgressPleaseWait";
        /// <summary>
        /// The value is ViewSelectKeysOrCylinders, without the Title suffix, and with an Or that
        /// the name lacks.
        /// </summary>
        public const string ViewSelectKeysCylindersTitle = "ViewSelectKeysOrCylinders";
    }
}

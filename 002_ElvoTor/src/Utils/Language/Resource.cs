namespace ElvoTor.Utils.Language
{
    /// <summary>
    /// Language keys of the notification list texts.
    /// </summary>
    public static class Resource
    {
        public const string FeedbackFailGetNotifications = "FeedbackFailGetNotifications";
        public const string KeyHandInPersonIsInactive = "KeyHandInPersonIsInactive";
        public const string Keys = "Keys";
        public const string NotificationsList = "NotificationsList";
    }
}

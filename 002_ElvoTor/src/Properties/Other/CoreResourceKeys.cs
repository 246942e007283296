namespace ElvoTor.Properties.Other
{
    /// <summary>
    /// Language keys of the event texts.
    /// </summary>
    public static class CoreResourceKeys
    {
        public const string ErrorMessageCannotCompleteOperationKey = "ErrorMessageCannotCompleteOperationKey";
        public const string ErrorMessageNotPossibleCreateEventKey = "ErrorMessageNotPossibleCreateEventKey";
    }
}

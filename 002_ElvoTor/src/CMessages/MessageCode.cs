namespace ElvoTor.CMessages
{
    /// <summary>
    /// Language keys of the messages of the electronic key revalidation.
    /// </summary>
    public static class MessageCode
    {
        public const string VMPCKRevalidationThisMustBeAuthenticated = "VMPCKRevalidationThisMustBeAuthenticated";
        public const string MDIkeyAdministratorKeyWillBeAsked = "MDIkeyAdministratorKeyWillBeAsked";
        public const string MDIkeyAdministratorKeyWrongInsert = "MDIkeyAdministratorKeyWrongInsert";
    }
}

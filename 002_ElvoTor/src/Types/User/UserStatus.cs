namespace ElvoTor.Types.User
{
    /// <summary>
    /// State of a user.
    /// </summary>
    public enum UserStatus
    {
        None,
        Active,
        Inactive
    }
}

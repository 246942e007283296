namespace ElvoTor.Types.User
{
    /// <summary>
    /// Role of a user.
    /// </summary>
    public enum UserRole
    {
        Supervisor,
        Approver
    }
}
